/// <summary>
/// Skill with one effect type id, which SkillEffectAgent treats as no effect when -1, and a cast
/// range of 0 at every level.
/// </summary>
public class SelfSkill : ActiveSkill
{
    private int effectType;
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
    public override float GetCastRange(int skillLevel) {
		return 0;
	}
}
