/// <summary>
/// How a skill chooses its target (ActiveSkill.SelectTargetType, sent by the server).
/// </summary>
public static class SkillRangeType
{
	public const int Aoe = 0, Cone = 1, Charge = 2, Line = 3, SelfAura = 4, Unknow5 = 5, Summoner = 6, Magic = 7, VisualSelection = 8;
}
