/// <summary>
/// Extends MovingEffectSkill with a count, per-index angle and fire speed arrays, a hit type and an
/// attack area size; the class only stores them, and SkillEffectAgent reads fireSpeed by effect
/// index when it launches a line bullet.
/// </summary>
public class LineEffectSkill : MovingEffectSkill
{
    protected int number;
    protected int[] angle;
    protected int hitType;
    protected int attackHeight;
    protected int attackWidth;
    /// <summary>
    /// Percentage of bulletSpeed per index: SkillEffectAgent scales the bullet velocity by
    /// fireSpeed[index]/100 and sets no velocity when the value is 0 or less.
    /// </summary>
    public short[] fireSpeed;
    public int Number
    {
        get
        {
            return number;
        }
        set
        {
            number = value;
        }
    }

    public int[] Angle
    {
        get
        {
            return angle;
        }
        set
        {
            angle = value;
        }
    }

    public int HitType
    {
        get
        {
            return hitType;
        }
        set
        {
            hitType = value;
        }
    }

    public int AttackHeight
    {
        get
        {
            return attackHeight;
        }
        set
        {
            attackHeight = value;
        }
    }

    public int AttackWidth
    {
        get
        {
            return attackWidth;
        }
        set
        {
            attackWidth = value;
        }
    }


}
