/*
 * Holds the shared state and behaviour of entities on the map, and a list-backed registry of them.
 * Setters store HP, MP, level, camp and bit-packed effect words. The effect setters compare the
 * old and new bits and ask the sibling LivingObjectEffectManager to attach or remove one named
 * effect for each bit that changed. Each frame, Unity's Update runs the inherited movement step
 * and then the subclass hook MyUpdate. LivingObjectManager keeps entities by Id. When it removes
 * one, it clears that entity's events, then either returns its HUD and transform to the game pool
 * or stops its particles, and finally destroys the component.
 */
using UnityEngine;
using System.Collections.Generic;
using DG.Tweening;


/// <summary>
/// Subclasses must supply GetClassType and ResetColor, and may override FadeTo, MyUpdate,
/// SetAroundFieldValue and the stat setters. Sorting a list of these with CompareTo puts PLAYER (0)
/// before MONSTER (1) and the other types by rising class number.
/// </summary>
public abstract class LivingObject : MovingObject, System.IComparable<LivingObject>
{
    /// <summary>
    /// 实体:英雄
    /// </summary>
    public const byte PLAYER = 0;
    /// <summary>
    /// 实体:怪物
    /// </summary>
    public const byte MONSTER = 1;
    /// <summary>
    /// 召唤的实体
    /// </summary>
    public const byte ENTITY_SUMMONED = 2;
    /// <summary>
    /// 召唤的特效
    /// </summary>
    public const byte EFFECT_SUMMONED = 3;
    /// <summary>
    /// 实体特效
    /// </summary>
    public const byte ENTITY_EFFECT = 4;
    /// <summary>
    /// 召唤怪物
    /// </summary>
    public const byte SUMMONED_MONSTER = 5;

    /// <summary>
    /// 实体状态:站立
    /// </summary>
    public const byte STATE_STAND = 0;
    /// <summary>
    /// 实体状态:移动
    /// </summary>
    public const byte STATE_MOVE = 1;
    /// <summary>
    /// 实体状态:死亡
    /// </summary>
    public const byte STATE_DEAD = 2;
    /// <summary>
    /// 实体状态:施法
    /// </summary>
    public const byte STATE_CAST = 3;
    /// <summary>
    /// 实体状态:固定施法
    /// </summary>
    public const byte STATE_PLAYER_CAST_2 = 4;
    /// <summary>
    /// 实体状态:投掷施法
    /// </summary>
    public const byte STATE_PLAYER_THROW = 5;

    /// <summary>
    /// 效果状态:移动
    /// </summary>
    public const byte STATE_EFFECT_MOVE = 0;
    /// <summary>
    /// 效果状态:爆炸
    /// </summary>
    public const byte STATE_EFFECT_EXPLODE = 1;
    /// <summary>
    /// Several of these names share a value. The head and skill constants are 0 and the body
    /// constants are 1. LIVING_STATUS_SKILL equals STATE_CAST, which is 3.
    /// </summary>
    public const int HEAD_SKILL_AURA_HORSE = 0, BODY_SKILL_AURA_HORSE = 1, HEAD_SKILL_AURA = 0, HEAD_SKILL = 0, BODY = 1, BODY_HAND = 1, LIVING_STATUS_STAND = 0, LIVING_STATUS_RUN = 1, LIVING_STATUS_SKILL = 3;

    private short id;

    [SerializeField]
    string lolName;
    /// <summary>
    /// 实体移动加速度
    /// </summary>
    float speed;

    /// <summary>
    /// vectorNull marks "no position yet". Both path points start equal to it, so IsFirstPosition
    /// is true until they are set, and ClearFirstPosition copies it back into them.
    /// </summary>
    Vector2 vectorNull = new Vector2(1000, 1000);
    Vector2 m_targetPosition = new Vector2(1000, 1000);
    Vector2 m_srcPosition = new Vector2(1000, 1000);

    int animationId;

    int viewWidth;
    int viewHeight;

    /// <summary>
    /// 实体武器
    /// </summary>
    public Transform weapon;

    sbyte camp;
    /// <summary>
    /// 英雄阵营
    /// </summary>
    public sbyte Camp
    {
        get { return camp; }
        set { camp = value; }
    }

    short direction;
    public short Direction
    {
        get { return direction; }
        set { direction = value; }
    }

    public short Id
    {
        get { return id; }
        set { id = value; }
    }

    public string LOLName
    {
        get { return lolName; }
        set { lolName = value; }
    }
    public GameObject m_hud;
    public GameObject m_mini;
    public delegate void SetHPEvent(int hp, int totalHP);
    public delegate void SetLevelEvent(int level);
    public delegate void SetMPEvent(int mp, int totalMP);
    public delegate void SetTotalHPEvent(int totalHP);
    public delegate void SetTotalHPMiscEvent(int totalHPMisc);

    /// <summary>
    /// SetHp raises HPChangeEvent with the current hp and totalHP, SetMp raises MPChangeEvent, and
    /// only the Level property setter raises LevelChangeEvent. No method shown here raises
    /// TotalHPChangeEvent or HPMiscEvent.
    /// </summary>
    public event SetHPEvent HPChangeEvent;
    public event SetMPEvent MPChangeEvent;
    public event SetLevelEvent LevelChangeEvent;
    public event SetTotalHPEvent TotalHPChangeEvent;
    public event SetTotalHPMiscEvent HPMiscEvent;
    public System.Action CloseToTargetEvent;

    public CharacterAnimation m_action;
    private bool m_startDeadAnimation = false;

    int hp;
    /// <summary>
    /// 实体血量
    /// </summary>
    public int HP
    {
        get { return hp; }
        set { hp = value; }
    }

    /// <summary>
    /// 实体总血量
    /// </summary>
    protected int totalHP;
    public int TotalHP
    {
        get { return totalHP; }
        set { totalHP = value; }
    }

    public int TotalHPMisc { get; set; }

    int mp;
    /// <summary>
    /// 实体魔法值
    /// </summary>
    public int Mp
    {
        get { return mp; }
        set { mp = value; }
    }

    protected int totalMP;
    /// <summary>
    /// 实体魔法值
    /// </summary>
    public int TotalMP
    {
        get { return totalMP; }
        set { totalMP = value; }
    }

    byte level = 1;
    /// <summary>
    /// 实体等级
    /// </summary>
    public byte Level
    {
        get { return level; }
        set
        {
            // The property setter raises LevelChangeEvent, but SetLevel writes the field directly
            // and raises nothing.
            level = value;
            if (LevelChangeEvent != null) { LevelChangeEvent(level); }
        }
    }

    public float Speed
    {
        get { return speed; }
        set { speed = value; }
    }

    public int AnimationId
    {
        get { return animationId; }
        set { animationId = value; }
    }

    public int ViewWidth
    {
        get { return viewWidth; }
        set { viewWidth = value; }
    }

    public int ViewHeight
    {
        get { return viewHeight; }
        set { viewHeight = value; }
    }

    public float BulletSpeed = 1;

    bool dead;
    /// <summary>
    /// 实体是否死亡
    /// </summary>
    public bool Dead
    {
        get { return dead; }
        set { dead = value; }
    }

    public bool ReconnectAndStay { get; set; }

    sbyte transformType;
    /// <summary>
    /// 怪物的类型
    /// </summary>
    public sbyte TransformType
    {
        get { return transformType; }
        set { transformType = value; }
    }

    public bool IsTransform { get; set; }

    bool hasChangeModel;

    float hurtRange;
    public float HurtRange
    {
        get { return hurtRange; }
        set { hurtRange = value; }
    }

    bool isSecond_Attack_Motion;
    public bool IsSecond_Attack_Motion
    {
        get { return isSecond_Attack_Motion; }
        set { isSecond_Attack_Motion = value; }
    }

    sbyte runMotionIndex;
    public sbyte RunMotionIndex
    {
        get { return runMotionIndex; }
        set
        {
            // Setting the index to 0 while the entity is neither casting nor dead restarts the
            // matching base animation. A moving entity replays its run clip; any other state falls
            // back to SetStateStand, which also clears the path points.
            runMotionIndex = value;
            if (runMotionIndex == 0 && livingStatus != STATE_CAST && !Dead)
            {
                if (livingStatus == STATE_MOVE)
                {
                    m_action.PlayRunClip();
                }
                else
                {
                    SetStateStand();
                }

            }
        }
    }

    int historyTransformType;
    public int HistoryTransformType
    {
        get { return historyTransformType; }
        set { historyTransformType = value; }
    }

    sbyte bulletId;
    /// <summary>
    /// Packs the owner Id into the high byte and a per-entity counter into the low byte, then
    /// advances the counter. For example, Id 3 with bulletId 5 gives (3 &lt;&lt; 8) | 5 = 773, and
    /// bulletId becomes 6. The 0xff mask keeps a negative sbyte counter within the low byte, so
    /// bulletId -1 contributes 255.
    /// </summary>
    public short GetInGameBulletId()
    {

        return (short)((id << 8) | (0xff & bulletId++));
    }
    public sbyte BulletID
    {
        get { return bulletId; }
        set { bulletId = value; }
    }

    byte category;
    /// <summary>
    /// 实体种类
    /// </summary>
    public byte Category
    {
        get { return category; }
        set { category = value; }
    }

    int aura;
    public int Aura
    {
        get { return aura; }
        set { aura = value; }
    }
    public int Aura2 { get; set; }

    int encloseEffect;
    public int EncloseEffect
    {
        get { return encloseEffect; }
        set { encloseEffect = value; }
    }

    public int EncloseEffect2 { get; set; }
    public int EncloseEffect3 { get; set; }

    byte enhanceEffect;
    public byte EnhanceEffect
    {
        get { return enhanceEffect; }
        set { enhanceEffect = value; }
    }

    short headEffect;
    public short HeadEffect
    {
        get { return headEffect; }
        set { headEffect = value; }
    }

    public short HeadEffect2 { get; set; }
    public sbyte HandEffect { get; set; }
    public sbyte HandEffect2 { get; set; }

    int livingStatus;
    public int LivingStatus
    {
        get
        {
            return livingStatus;
        }
        set
        {
            livingStatus = value;
        }
    }

    /// <summary>
    /// 是否处于隐身状态
    /// </summary>
    /// 0正常状态
    /// 1半隐身状态
    /// 2全隐身状态
    sbyte invisible;//隐身
    public sbyte Invisible
    {
        get { return invisible; }
        set
        {
            // Fully invisible allies of the controlled player are shown half-invisible instead, so
            // teammates stay faintly visible.
            if (value == 2 && this.Camp == DataEnvironment.m_instance.ControlPlayer.Camp)
            {
                value = 1;
            }
            // Fades and HUD toggles run only when the value actually changes. Values other than 0,
            // 1 and 2 are stored without any visual change.
            if (invisible != value)
            {
                invisible = value;

                if (value == 0)
                {
                    ResetColor();
                    AttachedDisplay(true);
                }
                else if (value == 2)
                {
                    FadeTo(0);
                    AttachedDisplay(false);


                }
                else if (value == 1)
                {
                    FadeTo(0.2f);
                    AttachedDisplay(true);

                }

            }

        }
    }

    public abstract byte GetClassType();

    protected abstract void ResetColor();

    protected virtual void FadeTo(float fadeValue)
    {

    }

    /// <summary>
    /// Showing only brings the HUD back for PLAYER entities, through TUIManage. Hiding deactivates
    /// m_hud for any type that has one.
    /// </summary>
    public void AttachedDisplay(bool show)
    {
        if (show)
        {
            if (GetClassType() == PLAYER)
            {
                TUIManage.m_instance.ShowHudInfo(this);
            }

        }
        else
        {
            if (m_hud)
            {

                m_hud.SetActive(false);

            }



        }


    }

    public virtual bool isBuilding()
    {
        return false;
    }

    void Awake()
    {
        // Every entity starts in the stand state before Start and before the first Update.
        LivingStatus = STATE_STAND;
    }

    public virtual void SetAroundFieldValue(int fieldId, object value)
    {

    }

    public void ClearEvent()
    {
        // Only the HP and TotalHP subscribers are dropped. The MP, level and misc-HP events keep
        // theirs.
        HPChangeEvent = null;
        TotalHPChangeEvent = null;
    }

    void Start()
    {
        m_action = transform.GetComponent<CharacterAnimation>();
    }

    public virtual void MyUpdate()
    {

    }

    void Update()
    {
        // Movement runs first, so a subclass's MyUpdate, such as Monster's map clamp, sees the
        // position after this frame's move.
        Character_Move();
        MyUpdate();
    }

    void Destroy()
    {
        StopAllCoroutines();
    }

    /// <summary>
    /// Hides the HUD on death and requests it back on revival. When the entity dies, it enters
    /// STATE_DEAD, a death tween scales it to twice its size while fading its sprites, and movement
    /// is cleared. Monsters fade their SpriteRenderer over 0.2 s and release their HUD at once.
    /// Players fade the face and gun sprites found under the child named by tankFace.Key over 0.5
    /// s.
    /// </summary>
    public virtual void SetDead(bool value, bool aroundChangeDead = false)
    {
        Dead = value;
        AttachedDisplay(!Dead);

        if (Dead)
        {
            LivingStatus = STATE_DEAD;
            if (GetClassType() == MONSTER)
            {
                Sequence s = DOTween.Sequence();
                s.Append(transform.DOScale(Vector3.one * 2, 0.2f));
                s.Join(this.GetComponent<SpriteRenderer>().DOFade(0, 0.2f));
                CloseHud();
            }
            else if (GetClassType() == PLAYER)
            {
                PlayerRole pr = (PlayerRole)this;
                Sequence s = DOTween.Sequence();
                s.Append(transform.DOScale(Vector3.one * 2, 0.5f));
                s.Join(transform.Find(pr.tankFace.Key + "/face/face").GetComponent<SpriteRenderer>().DOFade(0, 0.5f));
                // The gun sprites are looked up as gun0 up to gun(n-1), where n is the absolute
                // value of tankFace.Number.
                for (int i = 0; i < Mathf.Abs(pr.tankFace.Number); i++)
                {
                    s.Join(transform.Find(pr.tankFace.Key + "/weapon/gun" + i).GetComponent<SpriteRenderer>().DOFade(0, 0.5f));
                }
                // The callback runs after all joined fades finish. It stops the animation, hides
                // the tank child and swaps in the dead face of the first career.
                s.AppendCallback(() => {
                    GetComponent<CharacterAnimation>().PlayEmpty();
                    transform.Find(pr.tankFace.Key).gameObject.SetActive(false);
                    pr.SetDeadFace(CareerManage.instance.Careers[0]);
                });
            }
            ClearMove();
        }
    }
    /// <summary>
    /// Raises HPChangeEvent with the new hp and the current totalHP. Subscribers therefore see
    /// stale totals if SetTotalHp is called afterwards.
    /// </summary>
    public virtual void SetHp(int value)
    {
        hp = value;


        if (HPChangeEvent != null)
        {
            HPChangeEvent(hp, totalHP);
        }
    }
    /// <summary>
    /// Writes the level without raising LevelChangeEvent. Monster overrides this to rescale its
    /// transform.
    /// </summary>
    public virtual void SetLevel(byte value)
    {
        level = value;
        
    }
    public virtual void SetTotalHp(int value)
    {
        totalHP = value;

    }
    public virtual void SetTotalHpMisc(int value)
    {
        this.TotalHPMisc = value;
    }

    public int ConnectPlayerId { get; set; }


    public virtual void SetMp(int value)
    {
        mp = value;
        if (MPChangeEvent != null)
        {
            MPChangeEvent(value, totalMP);
        }
    }
    public virtual void SetTotalMp(int value)
    {
        totalMP = value;
    }

    public void SetSpeed(float value)
    {
        // A negative speed is still stored; it is only logged.
        Speed = value;
        if (Speed < 0)
        { Debug.Log("speed error"); }
    }

    /// <summary>
    /// Requires a LivingObjectEffectManager on the same object. When value is true, the secondary
    /// mesh is shown (if one is assigned) and the main mesh is hidden; when false, the reverse
    /// happens.
    /// </summary>
    public virtual void SetIsTransform(bool value)
    {

        LivingObjectEffectManager livingManager = GetComponent<LivingObjectEffectManager>();
        if (livingManager.m_SndMyskinMeshRender)
            livingManager.m_SndMyskinMeshRender.gameObject.SetActive(value);

        livingManager.m_myskinMeshRender.gameObject.SetActive(!value);
        IsTransform = value;
    }

    public void SetInvisible(sbyte visible)
    {
        // Writes the field directly, without the ally rule, fade or HUD toggle that the Invisible
        // property applies.
        invisible = visible;
    }

    /// <summary>
    /// The effect is keyed by the text "AURA" plus the index, so aura 33 attaches or removes
    /// "AURA33" in the manager's AURA slot.
    /// </summary>
    public void AuraChanged(int aura, bool add)
    {
        if (add)
        {
            LivingObjectEffectManager livingManager = GetComponent<LivingObjectEffectManager>();
            livingManager.AddAroundFieldEffectToLivingObject(LivingObjectEffectManager.AURA, "AURA" + aura, false);
        }
        else
        {
            LivingObjectEffectManager livingManager = GetComponent<LivingObjectEffectManager>();
            livingManager.RemoveAroundFieldEffectFromLivingObject(LivingObjectEffectManager.AURA, "AURA" + aura);
        }
    }

    public void BeSelectedAsAttackTarget()
    {
    }


    public void EncloseEffectChanged(int encloseEffect, bool add)
    {
    }

    public void EnhanceEffectChanged(int enhanceEffect, bool add)
    {
        if (add)
        {
            LivingObjectEffectManager livingManager = GetComponent<LivingObjectEffectManager>();
            livingManager.AddAroundFieldEffectToLivingObject(LivingObjectEffectManager.EFFECT_ENHANCE, "ENHANCE" + enhanceEffect, false);
        }
        else
        {
            LivingObjectEffectManager livingManager = GetComponent<LivingObjectEffectManager>();
            livingManager.RemoveAroundFieldEffectFromLivingObject(LivingObjectEffectManager.EFFECT_ENHANCE, "ENHANCE" + enhanceEffect);
        }
    }

    public void HeadEffectChanged(int headEffect, bool add)
    {
        if (add)
        {
            LivingObjectEffectManager livingManager = GetComponent<LivingObjectEffectManager>();
            livingManager.AddAroundFieldEffectToLivingObject(LivingObjectEffectManager.HEADTOP, "HEADTOP" + headEffect, false);
        }
        else
        {
            LivingObjectEffectManager livingManager = GetComponent<LivingObjectEffectManager>();
            livingManager.RemoveAroundFieldEffectFromLivingObject(LivingObjectEffectManager.HEADTOP, "HEADTOP" + headEffect);
        }
    }

    /// <summary>
    /// delta selects which 32-bit word to update: 0 for Aura and 1 for Aura2. Each changed bit i is
    /// reported as aura index i + delta * 32. Any other delta leaves previousValue at 0, so every
    /// set bit is reported as added.
    /// </summary>
    public void SetAura(int value, int delta)
    {
        int previousValue = 0;
        switch (delta)
        {
            case 0:
                previousValue = Aura;
                Aura = value;
                break;
            case 1:
                previousValue = Aura2;
                Aura2 = value;
                break;
        }
        // Example: Aura2 goes from 0b0101 to 0b0110. Bit 0 is cleared, giving AuraChanged(32,
        // false). Bit 1 is set, giving AuraChanged(33, true). Bit 2 stays set and is not reported.
        for (int i = 0; i < 32; i++)
        {
            if ((previousValue & 1 << i) != 0 && (value & 1 << i) == 0)
            {
                AuraChanged(i + delta * 32, false);
            }
            else if ((previousValue & 1 << i) == 0 && (value & 1 << i) != 0)
            {
                AuraChanged(i + delta * 32, true);
            }
        }
    }

    /// <summary>
    /// Three 32-bit words cover enclose indexes 0 to 95. Each bit that differs between the old and
    /// new word is reported with its new on or off state.
    /// </summary>
    public void SetEncloseEffect(int value, int delta)
    {
        int previousValue = 0;
        switch (delta)
        {
            case 0:
                previousValue = EncloseEffect;
                EncloseEffect = value;
                break;
            case 1:
                previousValue = EncloseEffect2;
                EncloseEffect2 = value;
                break;

            case 2:
                previousValue = EncloseEffect3;
                EncloseEffect3 = value;
                break;
        }
        for (int i = 0; i < 32; i++)
        {
            if ((previousValue & (1 << i)) != (value & (1 << i)))
            {
                EncloseEffectChanged(i + delta * 32, (value & (1 << i)) != 0);
            }
        }
    }
    /// <summary>
    /// Unlike the bitmask setters, this one treats the value as a single effect index. It removes
    /// the previous "ENHANCE" effect first and then adds the new one, even when the two are equal.
    /// </summary>
    public void SetEnhanceEffect(byte value)
    {
        //存数据
        byte previousValue = EnhanceEffect;
        if (previousValue >= 0)
        {
            EnhanceEffectChanged(previousValue, false);
        }
        if (value >= 0)
        {
            EnhanceEffectChanged(value, true);
        }
        EnhanceEffect = value;
    }
    /// <summary>
    /// Head effects use 16-bit words. Bit i of word delta maps to index i + delta * 16, so bit 2 of
    /// HeadEffect2 becomes "HEADTOP18".
    /// </summary>
    public void SetHeadEffect(short value, int delta)
    {
        short previousValue = 0;
        switch (delta)
        {
            case 0:
                previousValue = HeadEffect;
                HeadEffect = value;
                break;
            case 1:
                previousValue = HeadEffect2;
                HeadEffect2 = value;
                break;
        }
        for (int i = 0; i < 16; i++)
        {
            if ((previousValue & 1 << i) != 0 && (value & 1 << i) == 0)
            {
                HeadEffectChanged(i + delta * 16, false);
            }
            else if ((previousValue & 1 << i) == 0 && (value & 1 << i) != 0)
            {
                HeadEffectChanged(i + delta * 16, true);
            }

        }
    }
    /// <summary>
    /// Bit i of word delta maps to hand effect i + delta * 8. For example, bit 3 of HandEffect2
    /// becomes "HAND11".
    /// </summary>
    public void SetHandEffect(sbyte value, int delta)
    {
        sbyte previousValue = 0;
        switch (delta)
        {
            case 0:
                previousValue = HandEffect;
                HandEffect = value;
                break;
            case 1:
                previousValue = HandEffect2;
                HandEffect2 = value;
                break;
        }
        // Hand flags are 8 bits per word; each hand effect is attached to both hands.
        for (int i = 0; i < 8; i++)
        {
            if ((previousValue & 1 << i) != 0 && (value & 1 << i) == 0)
            {
                HandEffectChanged(i + delta * 8, false);
            }
            else if ((previousValue & 1 << i) == 0 && (value & 1 << i) != 0)
            {
                HandEffectChanged(i + delta * 8, true);
            }
        }
    }
    void HandEffectChanged(int effectID, bool add)
    {
        LivingObjectEffectManager livingManager = GetComponent<LivingObjectEffectManager>();
        if (add)
        {
            livingManager.AddAroundFieldEffectToLivingObject(LivingObjectEffectManager.LEFT_HAND, "HAND" + effectID, false);
            livingManager.AddAroundFieldEffectToLivingObject(LivingObjectEffectManager.RIGHT_HAND, "HAND" + effectID, false);
        }
        else
        {
            livingManager.RemoveAroundFieldEffectFromLivingObject(LivingObjectEffectManager.LEFT_HAND, "HAND" + effectID);
            livingManager.RemoveAroundFieldEffectFromLivingObject(LivingObjectEffectManager.RIGHT_HAND, "HAND" + effectID);
        }

    }
    #region 死亡动画

    /// <summary>
    /// This flag is only stored here. LivingObjectManager.RemoveObject resets it before an entity
    /// is released.
    /// </summary>
    public bool GetIsStartDeadAnimation()
    {
        return m_startDeadAnimation;
    }
    public void StartDeadAnimation()
    {
        m_startDeadAnimation = true;

    }
    public void CloseDeadAnimation()
    {
        m_startDeadAnimation = false;
    }
    #endregion
    /// <summary>
    /// Does nothing without a weapon transform. It eases the weapon's z angle toward direction
    /// degrees along the shorter arc.
    /// </summary>
    public void SmoothRotateTo(short direction)
    {
        if (!weapon)
        {
            return;
        }
        int currentDir = (int)weapon.eulerAngles.z;
        int toDir = direction;
        //大于180度，阻止正常旋转，改正旋转方向和初始角度
        if (currentDir == toDir)
        {
            return;
        }
        // Example: current 350 and target 10 differ by 340, which is more than 180. The step
        // becomes 20, and because the target is below the current angle, the target is rewritten
        // to 370. The weapon then turns +20 instead of -340.
        int delta = Mathf.Abs(toDir - currentDir);
        if (delta > 180)
        {
            delta = 360 - delta;
            toDir = toDir < currentDir ? currentDir + delta : currentDir - delta;
        }

        // Each call moves only a fraction (deltaTime * 6) of the remaining angle, so this must be
        // called every frame to converge.
        weapon.eulerAngles = Vector3.Lerp(weapon.eulerAngles, new Vector3(0, 0, toDir), Time.deltaTime * 6);
    }

    /// <summary>
    /// True only while both the source and target points still equal the sentinel, that is, before
    /// a path point has been recorded or after ClearFirstPosition.
    /// </summary>
    bool IsFirstPosition()
    {
        return m_srcPosition.x == vectorNull.x && m_srcPosition.y == vectorNull.y && m_targetPosition.x == vectorNull.x && m_targetPosition.y == vectorNull.y;
    }
    public void ClearFirstPosition()
    {
        m_srcPosition.x = vectorNull.x;
        m_srcPosition.y = vectorNull.y;

        m_targetPosition.x = vectorNull.x;
        m_targetPosition.y = vectorNull.y;
    }

    protected void Character_Return()
    {
    }
    public void SetPath(MoveTrace4Client trace, float moveTime)
    {
        // Passes the trace's points and duration to the inherited SetAccelerator.
        SetAccelerator(trace.points, moveTime);
    }

    /// <summary>
    /// Always resets the path points to the sentinel. keepRun changes the state without replacing
    /// the current animation clip.
    /// </summary>
    public virtual void SetStateStand(bool keepRun = false)
    {
        LivingStatus = STATE_STAND;
        this.ClearFirstPosition();

        if (m_action != null && !keepRun)
        {
            m_action.PlayIdleClip();
        }


    }

    bool m_MoveWithSkill;

    public bool IsMoveWithSkill()
    {
        return m_MoveWithSkill;
    }

    public void SetMoveWithSkill(bool value)
    {
        m_MoveWithSkill = value;
    }

    public int CompareTo(LivingObject other)
    {
        // Subtracting the byte class types gives a negative, zero or positive result, so equal
        // types compare as equal.
        return this.GetClassType() - other.GetClassType();
    }

    public void ShowHurtFlush(float wait)
    {
        LivingObjectEffectManager livingManager = GetComponent<LivingObjectEffectManager>();
        // The flash runs only when the effect manager is active and its main mesh's material has a
        // _HurtColor property.
        if (livingManager != null && livingManager.gameObject.activeInHierarchy && livingManager.m_myskinMeshRender != null && livingManager.m_myskinMeshRender.material.HasProperty("_HurtColor"))
        {
            StartCoroutine(FadeHurt(livingManager.m_myskinMeshRender.material, GameConfig.USED_COLOR.HURT_WHITE, wait));
        }
    }
    /// <summary>
    /// Waits, then scales the whole color, alpha included, by (1 - 5·deltaTime) each frame until
    /// alpha is no more than 5·deltaTime, and finally sets black. At 50 fps the factor is 0.9, so
    /// an alpha of 1 falls below 0.1 after about 22 frames.
    /// </summary>
    System.Collections.IEnumerator FadeHurt(Material m, Color c, float wait)
    {
        yield return new WaitForSeconds(wait);
        while (c.a > Time.deltaTime * 5)
        {
            c *= (1 - Time.deltaTime * 5);
            m.SetColor("_HurtColor", c);
            yield return null;
        }
        c = Color.black;
        m.SetColor("_HurtColor", c);
    }
    /// <summary>
    /// Turns the rim on at width 0.8 or off at width 0. The color is only written when showing, so
    /// hiding keeps the last rim color.
    /// </summary>
    public void ShowRimLight(Color color, bool show)
    {
        LivingObjectEffectManager livingManager = GetComponent<LivingObjectEffectManager>();
        if (livingManager != null && livingManager.gameObject.activeInHierarchy && livingManager.m_myskinMeshRender != null && livingManager.m_myskinMeshRender.material.HasProperty("_RimWidth"))
        {
            livingManager.m_myskinMeshRender.material.SetFloat("_RimWidth", show ? 0.8f : 0);
            if (show)
                livingManager.m_myskinMeshRender.material.SetColor("_RimColor", color);
        }
    }

    /// <summary>
    /// Swaps the two team camps, 1 and 2. Every other camp gets -1.
    /// </summary>
    public static sbyte GetEnemyCamp(sbyte myCamp)
    {
        //0 守护者 1 蓝色 2 红色 
        if (myCamp == 1)
        {
            return 2;
        }
        else if (myCamp == 2)
        {
            return 1;
        }
        return -1;
    }

    public void LookAt(Vector2 targetPostion)
    {
    }

    /// <summary>
    /// Returns the HUD object to the game pool and drops the reference, so a second call does
    /// nothing.
    /// </summary>
    public virtual void CloseHud()
    {
        if (m_hud)
        {
            ResourceManager.m_instance.m_GamePool.Despawn(m_hud.transform);
            m_hud = null;
        }

    }

}
/// <summary>
/// Registry of live entities in insertion order. Lookups by Id scan the list linearly and return
/// the first match.
/// </summary>
public class LivingObjectManager
{
    List<LivingObject> m_livingList = new List<LivingObject>();

    /// <summary>
    /// The argument is an entity Id, not a list index. Each match found is released through
    /// RemoveObject.
    /// </summary>
    public void RemoveAt(int id)
    {
        for (int i = 0; i < m_livingList.Count; i++)
        {
            if (m_livingList[i].Id == id)
            {
                RemoveObject(i);
            }
        }
    }
    public void Add(LivingObject lobj)
    {
        m_livingList.Add(lobj);
    }

    public int IndexOf(int id)
    {
        // Returns the first index whose Id matches, or -1 if there is none.
        int index = -1;
        for (int i = 0, n = m_livingList.Count; i < n; i++)
        {
            if (m_livingList[i].Id == id)
            {
                index = i;
                break;
            }
        }
        return index;
    }

    /// <summary>
    /// Keeps the entities flagged to stay across a reconnect and resets their flag for the next
    /// reconnect. Every other entity is released.
    /// </summary>
    public void ReconnectAndStay()
    {
        for (int i = 0; i < m_livingList.Count; i++)
        {
            if (m_livingList[i].ReconnectAndStay)
            {
                m_livingList[i].ReconnectAndStay = false;
            }
            else
            {
                RemoveObject(i);
                // Stepping back after a removal keeps the entity that shifted into slot i from
                // being skipped.
                i--;
            }
        }
    }

    public LivingObject GetLivingById(int id)
    {
        for (int i = m_livingList.Count, k = 0; k < i; k++)
        {
            if (m_livingList[k].Id == id)
            {
                return m_livingList[k];
            }
        }
        return null;
    }

    public LivingObject GetLivingByIndex(int index)
    {
        return m_livingList[index];
    }

    public LivingObject[] GetArray()
    {
        // ToArray returns a copy, so changes to the registry do not affect it. GetList instead
        // exposes the live list.
        return m_livingList.ToArray();
    }

    public List<LivingObject> GetList()
    {
        return m_livingList;
    }

    /// <summary>
    /// trans must carry a LivingObject, because its Id is used to skip the querying entity itself.
    /// Inactive objects are also skipped. Distance is measured in the xy plane only.
    /// </summary>
    public LivingObject GetNearest(Transform trans)
    {
        Vector3 pos = trans.position;
        if (m_livingList.Count == 0)
        {
            return null;
        }
        int num = m_livingList.Count;
        float minDistance = float.MaxValue;

        int index = -1;
        for (int i = 0; i < num; i++)
        {
            if (!m_livingList[i].gameObject.activeSelf)
            {
                continue;
            }
            if (trans.GetComponent<LivingObject>().Id == m_livingList[i].Id)
            {
                continue;
            }
            float distance = Vector2.Distance(m_livingList[i].transform.position, pos);
            if (distance < minDistance)
            {
                minDistance = distance;
                index = i;
            }
        }
        // If no entry qualifies, index stays -1 and none is returned.
        return index < 0 ? null : m_livingList[index];
    }

    public int Count()
    {
        return m_livingList.Count;
    }

    public void ClearLivingManager()
    {
        // Walks backwards so that each RemoveAt leaves the remaining lower indexes valid.
        for (int i = m_livingList.Count - 1; i >= 0; i--)
        {
            RemoveObject(i);
        }
    }
    /// <summary>
    /// Releases one entity. It clears its HP events and resets the dead-animation flag. Monsters,
    /// players and summoned monsters then give back their HUD and transform to the game pool under
    /// the pool's transform. Other types only have their particles stopped. Finally the entry is
    /// removed from the list.
    /// </summary>
    void RemoveObject(int index)
    {
        //清除回调
        LivingObject lo = m_livingList[index];
        lo.ClearEvent();
        if (lo.GetIsStartDeadAnimation())
        {

            lo.CloseDeadAnimation();
        }
        //删除hud

        if (lo.GetClassType() == LivingObject.MONSTER || lo.GetClassType() == LivingObject.PLAYER || lo.GetClassType() == LivingObject.SUMMONED_MONSTER)
        {
            lo.CloseHud();
            ResourceManager.m_instance.m_GamePool.Despawn(lo.transform, ResourceManager.m_instance.m_GamePool.transform);
        }
        else
        {
            ResourceManager.StopParticle(lo.transform, true, 0f);
        }
        m_livingList.RemoveAt(index);
        // Destroying lo removes the LivingObject component, not its GameObject, which the pool or
        // particle system still handles.
        UnityEngine.Object.Destroy(lo);
    }


}
