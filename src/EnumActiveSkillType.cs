/// <summary>
/// Active skill kinds (GameConfig.VerticalEffectSkill..SelfSkill, ActiveSkill.SKILL_*).
/// </summary>
public enum EnumActiveSkillType
{
	Vertical = 1,
	Track = 2,
	LineEffectSkill = 3,
	ChangePosition = 4,
	RangeSkill = 5,
	SelfStateSkill = 6
}
