/// <summary>
/// Carries one battlefield's listing data as plain properties with no validation: a name, a level
/// limit, a player count, attacking and defending camp names, and a description. It does not
/// override equality, so BattleFieldManage's duplicate check compares instances by reference.
/// </summary>
public class BattleFieldSimpleInfo
{
    private string name;
    private int levelLimit;
    private short playerNum;
    private string campAttack;
    private string campDefend;
    private string desc;

    public string Name
    {
        get{ return name; }
        set{ name = value; }
    }
    public int LevelLimit
    {
        get{ return levelLimit; }
        set{ levelLimit = value; }
    }
    public short PlayerNum
    {
        get{ return playerNum; }
        set{ playerNum = value; }
    }
    public string Desc
    {
        get{ return desc; }
        set{ desc = value; }
    }
    public string CampAttack
    {
        get{ return campAttack; }
        set{ campAttack = value; }
    }
    public string CampDefend
    {
        get{ return campDefend; }
        set{ campDefend = value; }
    }
}
