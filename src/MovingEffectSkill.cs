/// <summary>
/// Adds a per-index array of effect type ids; SkillEffectAgent reads EffectType[index] to build
/// effect keys.
/// </summary>
public class MovingEffectSkill : RangeSkill
{
    protected int[] effectType;
    protected int speed;
    public int[] EffectType
    {
        get
        {
            return effectType;
        }
        set
        {
            effectType = value;
        }
    }
}
