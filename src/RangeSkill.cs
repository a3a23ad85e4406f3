/// <summary>
/// Adds a cast range per skill level to ActiveSkill.
/// </summary>
public class RangeSkill : ActiveSkill
{

    protected float[] castRange;
    public float[] CastRange
    {
        get
        {
            return castRange;
        }
        set
        {
            castRange = value;
        }
    }

    public override float GetCastRange(int skillLevel)
    {
        // Levels are 1-based: level 1 reads castRange[0], so level 0 or one past the array length
        // throws.
        return castRange[skillLevel - 1];
    }


}
