/*
 * Holds the configuration of one active skill: per-skill cost and cooldown arrays, ranges, motion
 * and effect ids, and integer codes for target camp and target selection. Concrete subclasses must
 * supply GetCastRange for a given skill level. Setting MotionStyle also derives SkillIndex.
 * IsSingleTargetSkill and IsFriendHeroSkill read the stored selection and camp codes so that
 * callers don't have to compare the constants themselves.
 */
using UnityEngine;

public abstract class ActiveSkill
{	
	public const int CHARGE_SPEED
		= 300;  // 水晶球飞行速度

	public const int BASE_ATTACK_RANGE
		= 50;

	public const int EFFECT_SELF = 0;	// 作用于自身
	public const int EFFECT_GROUND = 1;	// 地面特效
	public const int EFFECT_FLESH_BLOOD = 2;	// 被击特效
	
    public const int SKILL_TARGET_CAMP_ENEMY = 0;	// 目标为敌人
    public const int SKILL_TARGET_CAMP_FRIEND = 1;	// 目标为友军
    public const int SKILL_TARGET_CAMP_ALL = 2;	// 目标为所有人（无视阵营）

	public const int SELECT_NOTFOUND = -1;
	public const int SELECT_SELF = 0;    // 自己
	public const int SELECT_FLESH_BLOOD = 1;	// 单体
    public const int SELECT_MOVING_BLOOD = 2;	
    public const int SELECT_HERO = 3;	 // 英雄
    public const int SELECT_GROUND = 4;	 // 地面
    public const int SELECT_GROUND_AREA = 5;	// 地面区域
    public const int SELECT_GROUND_ARROW = 6;	// 地面指示剑
    public const int SELECT_GROUND_ARROW_INFINITY = 7;	// 无限飞行,一箭穿透
    public const int SELECT_SOILDER = 8;//士兵    
    /// <summary>
    /// These three codes reuse the values 1 to 3, which other constant groups in this class also
    /// use, so a value means something only next to the property it came from.
    /// </summary>
    public const int SKILL_VERTICAL = 1, SKILL_TRAKC = 2, SKILL_LINE = 3;

	/// <summary>
	/// Labels indexed by the target camp codes in order: 0 enemy, 1 friend, 2 all.
	/// </summary>
	public string[] STR_CAMP = new string[]{ "敌方", "友方", "全部" };
	protected short id;		// 技能编号
	protected int[] mpSpend;		// 技能消耗
	protected int[] cdTime;			// 冷却时间
	protected float effectRange;          // 影响范围
	protected int motionStyle;	    // 施法动作类型
	private int effectTargetType; // 换弹时间
	private int targetCamp;			// 目标阵营
	private int selectTargetType;
	private int activeSkillType;
	private int motionGFX;
	private float motionPrepareTime;
	private int shakeCamera;
    private int animationClipTime;
    /// <summary>
    /// Stays -1 until HitEffect is set, which means no hit animation is played on the target.
    /// </summary>
    private int hitEffect = -1;//命中后对方身上的播放动画,用动画实现的表现方式都是需要改模型的技能(比如),默认是-1,说明不需要特效动作

    /// <summary>
    /// 获取具体位置的技能范围, not cast range
    /// </summary>
    /// <param name="skillLevel"></param>
    /// <returns></returns>
    public abstract float GetCastRange(int skillLevel);
    public short Id
    {
		get{ return id; }
        set{ id = value; }
    }
	public int[] MpSpend
    {
		get { return mpSpend; }
        set { mpSpend = value; }
    }
    public int[] CdTime
    {
		get { return cdTime; }
        set { cdTime = value; }
    }
    public float EffectRange
    {
		get { return effectRange; }
        set { effectRange = value; }
    }
    public int MotionStyle
    {
        get { return motionStyle; }
        set
        {
            // An input of 5 is stored as -1, so the getter returns -1 and not 5. SkillIndex is the
            // last decimal digit: 23 gives 3, and the stored -1 gives -1, because C# % keeps the
            // sign.
            motionStyle = value == 5 ? -1 : value;
            SkillIndex = motionStyle % 10;
        }
    }
    /// <summary>
    /// Has its own setter, but each MotionStyle assignment overwrites it.
    /// </summary>
    public int SkillIndex { get; set; }//如果motionStyle是123等代表第几个技能
	public int EffectTargetType
	{
		get { return effectTargetType; }
		set { effectTargetType = value; }
	}
	public int TargetCamp
	{
		get { return targetCamp; }
		set { targetCamp = value; }
	}
	public int SelectTargetType
	{
		get { return selectTargetType; }
		set { selectTargetType = value; }
	}
	public int ActiveSkillType
	{
		get { return activeSkillType; }
		set { activeSkillType = value; }
	}
	public int MotionGFX
	{
		get { return motionGFX; }
		set { motionGFX = value; }
	}
	public float MotionPrepareTime
	{
		get { return motionPrepareTime; }
		set { motionPrepareTime = value; }
	}
	public int ShakeCamera
	{
		get { return shakeCamera; }
		set { shakeCamera = value; }
	}
	public int AnimationClipTime
	{
		get { return animationClipTime; }
		set { animationClipTime = value; }
	}
	/// <summary>
	/// PlayControl reads this on the current skill to decide whether a joystick move must wait
	/// until the cast ends.
	/// </summary>
	public bool isDamageSkill { get; set; }// 为了减少if语句，到底是这个技能是否是伤害型技能。当决定mode的时候赋值
	public int HitEffect { get { return hitEffect; } set { hitEffect = value; } }

	public bool IsSingleTargetSkill()
	{
        // True for the unit, moving unit, hero and soldier selections; self, every ground variant
        // and SELECT_NOTFOUND give false.
        return selectTargetType == SELECT_MOVING_BLOOD || selectTargetType == SELECT_HERO || selectTargetType == SELECT_FLESH_BLOOD || selectTargetType == SELECT_SOILDER;
	}

    public bool IsFriendHeroSkill()
    {
        // Both must hold: the skill selects a hero, and its camp is friendly rather than enemy or
        // all.
        return selectTargetType == SELECT_HERO && targetCamp == SKILL_TARGET_CAMP_FRIEND;
    }

    public short nextSkill { get; set; }
    public short interval { get; set; }
    public short shootForce { get; set; }
    public float[] bulletScale { get; set; }
}
