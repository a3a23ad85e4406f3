/// <summary>
/// Plain data for a skill: key, icon, name and description, per-level descriptions, id, max level,
/// type and limit arrays, plus switching state. Setting Id also sets switchID to the same value, so
/// the switch target is the skill itself until NextSkill names another id. NextSkill also sets
/// whether a switch interval applies, keeping only whether the interval is positive and not its
/// length.
/// </summary>
public class SkillInfo
{

    /// <summary>
    /// Category values 0 to 2; nothing in this class checks SkillType against them.
    /// </summary>
    public const int SKILL_ACTIVE = 0;
    public const int SKILL_PASSIVE = 1;
    public const int SKILL_AURA = 2;

    protected string key;
    protected int iconId;
    protected string name;

    protected string description;

    /// <summary>
    /// One description string per level; this class does not check its length against maxLevel.
    /// </summary>
    protected string[] levelDesc;

    protected int id;

    protected int maxLevel;

    protected int skillType;

    /// <summary>
    /// Limit arrays stored as given; this class neither reads nor checks their lengths.
    /// </summary>
    protected int[] playerLevelLimit;

    protected int[] itemLimits;

    protected int[] itemNumLimits;

    public string Key
    {
        get
        {
            return key;
        }
        set
        {
            key = value;
        }
    }

    public int IconId
    {
        get
        {
            return iconId;
        }
        set
        {
            iconId = value;
        }
    }


    public string Name
    {
        get
        {
            return name;
        }
        set
        {
            name = value;
        }
    }

    public string Description
    {
        get
        {
            return description;
        }
        set
        {
            description = value;
        }
    }

    public string[] LevelDesc
    {
        get
        {
            return levelDesc;
        }
        set
        {
            levelDesc = value;
        }
    }


    public int Id
    {
        get
        {
            return id;
        }
        set
        {
            id = value;
			// Any other switch target must be set after Id, or this line overwrites it.
			switchID = id;
        }
    }

    public int MaxLevel
    {
        get
        {
            return maxLevel;
        }
        set
        {
            maxLevel = value;
        }
    }


    public int SkillType
    {
        get
        {
            return skillType;
        }
        set
        {
            skillType = value;
        }
    }

    public int[] PlayerLevelLimit
    {
        get
        {
            return playerLevelLimit;
        }
        set
        {
            playerLevelLimit = value;
        }
    }
    public int[] ItemLimits
    {
        get
        {
            return itemLimits;
        }
        set
        {
            itemLimits = value;
        }
    }
    public int[] ItemNumLimits
    {
        get
        {
            return itemNumLimits;
        }
        set
        {
            itemNumLimits = value;
        }
    }

	/// <summary>
	/// 标记是否在转换技能冷却期间
	/// </summary>
	/// <value><c>true</c> if in chan skill interval; otherwise, <c>false</c>.</value>
	public bool inChanSkillInterval{ get; set;}

	/// <summary>
	/// 切换后要释放的技能的ID
	/// </summary>
	public int switchID { get; set;}

	public void NextSkill(int skillID, int interval)
	{
		switchID = skillID;
		// E.g. interval 500 sets the flag, while 0 or a negative value clears it.
		inChanSkillInterval = (interval > 0);
	}
}
