/// <summary>
/// Ids of the fields a SELF_CHANGE event carries for the controlled player (GameConfig SELF_MARK_*); ChopMode and TransMon have no mark.
/// </summary>
public static class PlayerField
{
	public const int Exp = 0, NextLevelExp = 1, GamecoinCount = 2, Hold = 3, Stun = 4, Silent = 5, AttackFps = 20, CurrentTowerIDList = 21,
		CurrentTowerStatus = 22, CDReducePercent = 23, SkillCDList = 30, ChopMode = 40, TransMon = 41;
}
