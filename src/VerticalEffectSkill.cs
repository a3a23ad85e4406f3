/// <summary>
/// Adds a single effect type id to RangeSkill; SkillEffectAgent uses it for vertical effect keys.
/// </summary>
public class VerticalEffectSkill : RangeSkill
{
    protected int effectType;
    public int EffectType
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
