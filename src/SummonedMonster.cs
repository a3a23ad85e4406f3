/// <summary>
/// A Monster that records its master's class type and id, and reports SUMMONED_MONSTER as its own
/// class type.
/// </summary>
public class SummonedMonster : Monster
{


    #region   成员
    private byte masterType;
    private int masterId;
    #endregion

    #region 属性
    public byte MasterType
    {
        get { return masterType; }
        set { masterType = value; }
    }

    public int MasterId
    {
        get { return masterId; }
        set { masterId = value; }
    }
    #endregion

    #region   方法
    public override byte GetClassType()
    {
        return SUMMONED_MONSTER;
    }
    #endregion
}
