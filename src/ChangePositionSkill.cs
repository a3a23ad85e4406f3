/// <summary>
/// Holds data for a RangeSkill variant: MoveMode takes one of the three MOVE_ constants (0, 1 or
/// 2), alongside an attack motion style, a teleport effect id that starts at -1, and a jump time;
/// the class only stores these values.
/// </summary>
public class ChangePositionSkill : RangeSkill
{
    protected int moveMode;
	public const int MOVE_CHARGE = 0;
	public const int MOVE_TELEPORT = 1;
	public const int MOVE_JUMP = 2;

	public const float CHARGE_SPEED = 8.5f;

    protected int attackMotionStyle;

    protected int teleportEffect = -1;

    public int MoveMode
    {
        get
        {
            return moveMode;
        }
        set
        {
            moveMode = value;
        }
    }
	public int AttackMotionStyle
	{
		get
		{
			return attackMotionStyle;
		}
		set
		{
			attackMotionStyle = value;
		}
	}

    public int TeleportEffect
    {
        get
        {
            return teleportEffect;
        }
        set
        {
            teleportEffect = value;
        }
    }

    public float JumpTime {
        get;
        set;
    }
}
