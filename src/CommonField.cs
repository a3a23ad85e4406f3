/// <summary>
/// Ids of the fields an AROUND_FIELD_CHANGE event carries for a living object (GameConfig.SpriteConstant.AROUND_MARK_*).
/// </summary>
public static class CommonField
{
	public const int Dead = 0, ConnectPlayerId = 1, AuraId = 2, EffectID = 3, HeadEffectID = 4, HP = 5, TotalHP = 6, Invisible = 7,
		BulletVelocity = 8, Direction = 9, Velocity = 10, MoveSpeed = 11, Level = 12, TransformType = 13, Enhance = 14, BulletSpeed = 15,
		TotalMP = 16, Type = 17, Disappear = 18, IsSecondAttackMotion = 19, RunMotionIndex = 20, WeaponEffect = 21, HeadHandEffect = 22,
		PeriodHPMisc = 25, BodyHandEffect = 26, BodyAuraId = 27, BodyEffectID = 28, MpMode = 29;
}
