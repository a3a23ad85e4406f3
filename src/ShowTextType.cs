/// <summary>
/// Float number kinds (GameConfig.DAMAGE_HURT..HP_RECOVER): hurts up to Crit, then score and gold.
/// </summary>
public enum ShowTextType
{
	Crit = 2,
	Score = 3,
	Summoned = 4
}
