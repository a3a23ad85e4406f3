/*
 * A tank-style player character built on LivingObject. It applies incoming field updates as
 * id/value pairs: SetAroundFieldValue handles fields sent for any visible player, and SetSelfValue
 * handles fields that only the controlled player receives. It holds combat stats and status flags,
 * and it drives the visuals under the active career "face" child: sprite colour and fade,
 * level-based body scale, weapon effect slots and tower attack-range effects. ResetColor, FadeTo,
 * SetLevel and ChangeCampFace all find children by face.Key, so tankFace must be set first. For
 * tower ranges, the id list must arrive before the status list, because only the status update
 * triggers a refresh.
 */
using System;
using UnityEngine;
using System.Collections.Generic;
using DG.Tweening;
using I2.Loc;
public class PlayerRole : LivingObject
{
    /// <summary>
    /// Codes read by SetWeaponEffect. Zero hides both slots. 1 and -1 show or hide slot 1. Every
    /// other value controls slot 2, which is shown only for 2.
    /// </summary>
    public const int WEAPON_EFFECT_1_ON = 1;
    public const int WEAPON_EFFECT_2_ON = 2;
    public const int WEAPON_EFFECT_ALL_OFF = 0;
    public const int WEAPON_EFFECT_1_OFF = -1;
    public const int WEAPON_EFFECT_2_OFF = -2;

    public ReplaceEquipment[] m_replaceEquipments;
    #region 成员
    /// <summary>
    /// Stays -1 until a Type field arrives; SetAroundFieldValue then stores the career index here
    /// and sets tankFace from the same index.
    /// </summary>
    [SerializeField]
    private int myCareer = -1;
    
    private Career face;
    private int exp;
    private float attackFps = 0F;
    private int nextLevelExp;
    private int gamecoin;
    /// <summary>
    /// 当前活动值
    /// </summary>
    private short energy;
    /// <summary>
    /// 总的活动值
    /// </summary>
    private short totalEnergy;

    /// <summary>
    /// hp恢复速度，每秒
    /// </summary>
    [System.NonSerialized]
    protected short hpRecoverBase;
    /// <summary>
    /// mp恢复速度，每秒
    /// </summary>
    [System.NonSerialized]
    protected short mpRecoverBase;
    /// <summary>
    /// 防御， 影响受到伤害
    /// </summary>
    [System.NonSerialized]
    protected short defence;
    /// <summary>
    /// 抗性，影响我的技能减计时， 并减少其他伤害。
    /// </summary>
    [System.NonSerialized]
    protected short resistance;
    /// <summary>
    /// 气势(命中)，影响我的技能减计时，并增加命中率
    /// </summary>
    [System.NonSerialized]
    protected short accurate;
    /// <summary>
    /// 气数(闪避)，影响我的技能减计时以及闪避率
    /// </summary>
    [System.NonSerialized]
    protected short block;
    /// <summary>
    /// 爆击（暴击)，影响我的技能减计时以及爆击率
    /// </summary>
    [System.NonSerialized]
    protected short criticalHit;
    /// <summary>
    /// 减伤，影响我的技能减计时以及伤害
    /// </summary>
    [System.NonSerialized]
    protected short reduceHurt;
    /// <summary>
    /// 霸气，影响我的技能减计时以及真实伤害
    /// </summary>
    [System.NonSerialized]
    protected short breakAttack;
    /// <summary>
    /// 坚强，影响我的技能减计时并减少特殊状态的生效时间。
    /// </summary>
    [System.NonSerialized]
    protected short firm;

    /// <summary>
    /// 沉默，不能用技能。
    /// </summary>
    protected bool silent;
    /// <summary>
    /// 眩晕，不能做任何动作，不可被其他玩家选中。
    /// </summary>
    protected bool stun;
    

    /// <summary>
    /// 静止，不能移动。
    /// 
    /// </summary>
    private bool hold;
    
    /// <summary>
    /// 杀戮值
    /// </summary>
    [System.NonSerialized]
    protected short killing;

    /// <summary>
    /// 提升技能的剩余点数
    /// </summary>
    public byte unallocatedSkillPoint = 0;
    /// <summary>
    /// Per-skill levels; null until SkillLevels is assigned, and the UnallocatedSkillPoint setter
    /// tolerates the null.
    /// </summary>
    private byte[] skillLevels;
    //是否开启了激活光环的技能id
    private short openedAuraSkillID;

    /// <summary>
    ///  组队标志，我的teamID被别人看见就是这个值
    ///  1:被自己屏蔽了
    ///  2: 队友，2byte是队伍ID
    ///  3:其他队伍，3byte是队伍ID
    ///  
    /// </summary>
    [System.NonSerialized]
    protected byte teamMark = 0;
    /// <summary>
    /// 为自己时是队伍ID
    /// </summary>
    [System.NonSerialized]
    protected int teamID = 0;
    #endregion
    public PlayerRole()
    {
    }
    public int MyCareer
    {
        get { return myCareer; }
        set { myCareer = value; }
    }
    /// <summary>
    /// 经验变化事件
    /// </summary>
    public event SetExpEvent ExpChangeEvent;
    /// <summary>
    /// SetExp委托
    /// </summary>
    /// <param name="exp"></param>
    /// <param name="nextExp"></param>
    public delegate void SetExpEvent(int exp, int nextExp);


    #region 属性
    
    /// <summary>
    /// The active career, whose Key names the child object holding its body, face sprite, guns and
    /// HUD markers.
    /// </summary>
    public Career tankFace
    {
        get
        {
            return face;
        }
        set
        {
            // Animations play only when switching from one non-null career to another: the "base"
            // career plays its idle, and a career with upgrades plays a transition when the new
            // value differs.
            if(face!=null&&value!=null) 
            {
                if (value.Key == "base")
                {
                    transform.Find(value.Key).gameObject.SetActive(true);
                    GetComponent<CharacterAnimation>().MyCrossFade("baseIdle");
                }
                else if(face.Upgrade!=null&&face.Upgrade.Length>0 && face!=value)
                {
                    // The transition name joins the old and new keys, so switching from "a" to "b"
                    // plays "a-b".
                    m_action.PlayTransform(string.Format("{0}-{1}", face.Key, value.Key));
                }
            }
            // The previous career's child object is not hidden here. CloseHud deactivates it
            // before clearing the face.
            face = value;
            if (face != null)
            {
                // Setting null only stores it; every lookup below needs a non-null face.
                ResetColor();
                weapon = transform.Find(face.Key + "/weapon");
                // The face's "name" and "hp" marker children place the HUD name label and frame;
                // their local positions are multiplied by 100 when copied.
                m_hud.transform.Find("HeroName").localPosition = transform.Find(face.Key + "/name").localPosition * 100;
                m_hud.transform.Find("frame").localPosition = transform.Find(face.Key + "/hp").localPosition * 100;
                // The friendly face is used when this player's camp matches the Summoner's camp.
                ChangeCampFace(Camp == DataEnvironment.m_instance.Summoner.Camp);
                
            }
        }
    }
    /// <summary>
    /// Assigns the career directly, skipping the setter's animation, colour reset, weapon lookup
    /// and HUD repositioning.
    /// </summary>
    public void SetDeadFace(Career onlyFace)
    {
        face = onlyFace;
    }
    /// <summary>
    /// Resets the root scale to one, then calls SetLevel to re-scale the face body, and restores
    /// white to the face sprite and each gun sprite.
    /// </summary>
    protected override void ResetColor()
    {
        transform.localScale = Vector3.one;
        SetLevel(Level);
        transform.Find(face.Key + "/face/face").GetComponent<SpriteRenderer>().color = Color.white;
        // The absolute value of face.Number is the gun count, so -3 whitens gun0, gun1 and gun2.
        for (int i = 0; i < Mathf.Abs(face.Number); i++)
        {
            transform.Find(face.Key + "/weapon/gun" + i).GetComponent<SpriteRenderer>().color = Color.white;
        }
    }

    protected override void FadeTo(float fadeValue)
    {
        // Every fade is joined into one sequence, so the face and all guns reach fadeValue
        // together over 0.5 seconds.
        Sequence s=DOTween.Sequence();
        s.Join(transform.Find(tankFace.Key + "/face/face").GetComponent<SpriteRenderer>().DOFade(fadeValue, 0.5f));
        for (int i = 0; i < Mathf.Abs(tankFace.Number); i++)
        {
            s.Join(transform.Find(tankFace.Key + "/weapon/gun" + i).GetComponent<SpriteRenderer>().DOFade(fadeValue, 0.5f));
        }
    }
    /// <summary>
    /// 在队伍中的位置
    /// </summary>
    public byte campPos
    {
        get;
        set;
    }
    /// <summary>
    /// 按钮上的cd
    /// </summary>
    public float AttackFps
    {
        get { return attackFps; }
        set
        {
            attackFps = value;
        }
    }
    /// <summary>
    /// 经验
    /// </summary>
    public int Exp
    {
        get { return exp; }
        set
        {
            exp = value;
            

        }
    }
    /// <summary>
    /// Set from the CDReducePercent self field as a signed byte.
    /// </summary>
    public sbyte cdReducePercent
    {
        get;
        set;
    }
    /// <summary>
    /// 下一级的经验
    /// </summary>
    public int NextLevelExp
    {
        get { return nextLevelExp; }
        set { nextLevelExp = value; }
    }
    /// <summary>
    /// 金币
    /// </summary>
    public int Gamecoin
    {
        get { return gamecoin; }
        set { gamecoin = value; }
    }
    /// <summary>
    /// 获得或设置角色当前行动力
    /// </summary>
    public short Energy
    {
        get { return energy; }
        set
        {
            energy = value;
        }
    }
    /// <summary>
    /// 获得或设置角色最大行动力(Energy的上限)
    /// </summary>
    public short TotalEnergy
    {
        get { return totalEnergy; }
        set
        {
            totalEnergy = value;
        }
    }
    /// <summary>
    /// hp恢复速度，每秒
    /// </summary>
    public short HpRecoverBase
    {
        get { return hpRecoverBase; }
        set { hpRecoverBase = value; }
    }
    /// <summary>
    /// mp恢复速度，每秒
    /// </summary>
    public short MpRecoverBase
    {
        get { return mpRecoverBase; }
        set { mpRecoverBase = value; }
    }
    /// <summary>
    /// 防御， 影响受到伤害
    /// </summary>
    public short Defence
    {
        get { return defence; }
        set { defence = value; }
    }
    /// <summary>
    /// 抗性，影响我的技能减计时， 并减少其他伤害。
    /// </summary>
    public short Resistance
    {
        get { return resistance; }
        set { resistance = value; }
    }
    /// <summary>
    /// 气势(命中)，影响我的技能减计时，并增加命中率
    /// </summary>
    public short Accurate
    {
        get { return accurate; }
        set { accurate = value; }
    }
    /// <summary>
    /// 气数(闪避)，影响我的技能减计时以及闪避率
    /// </summary>
    public short Block
    {
        get { return block; }
        set { block = value; }
    }
    /// <summary>
    /// 爆击（暴击)，影响我的技能减计时以及爆击率
    /// </summary>
    public short CriticalHit
    {
        get { return criticalHit; }
        set { criticalHit = value; }
    }
    /// <summary>
    /// 减伤，影响我的技能减计时以及伤害
    /// </summary>
    public short ReduceHurt
    {
        get { return reduceHurt; }
        set { reduceHurt = value; }
    }
    /// <summary>
    /// 霸气，影响我的技能减计时以及真实伤害
    /// </summary>
    public short BreakAttack
    {
        get { return breakAttack; }
        set { breakAttack = value; }
    }
    /// <summary>
    /// 坚强，影响我的技能减计时并减少特殊状态的生效时间。
    /// </summary>
    public short Firm
    {
        get { return firm; }
        set { firm = value; }
    }
    /// <summary>
    /// 沉默，不能用技能。
    /// </summary>
    public bool Silent
    {
        get { return silent; }
        set { silent = value; }
    }
    /// <summary>
    /// 眩晕，不能做任何动作，不可被其他玩家选中。
    /// </summary>
    public bool Stun
    {
        get { return stun; }
        set { stun = value; }
    }
    /// <summary>
    /// 静止，不能移动。
    /// </summary>
    public bool Hold
    {
        get { return hold; }
        set{
            hold = value;
            // Entering hold while alive also calls SetStateStand(false). Releasing hold, or
            // holding while dead, only stores the flag.
            if (hold && !Dead)
            {
                SetStateStand(false);
            }
        }
    }
    /// <summary>
    /// Stores the flag without the SetStateStand call that the Hold setter makes.
    /// </summary>
    public void SetHold(bool h)
    {
        hold = h;
    }
    /// <summary>
    /// 嘲讽，指定技能目标为自己。
    /// </summary>
    public bool Taunt
    {
        get;
        set;
    }
    /// <summary>
    /// 杀戮值
    /// </summary>
    public short Killing
    {
        get { return killing; }
        set { killing = value; 
        }
    }

    /// <summary>
    /// 还剩余的技能点数
    /// </summary>
    public byte UnallocatedSkillPoint
    {
        get 
        {
            return unallocatedSkillPoint; 
        }
        set 
        {
            int sum = 0;
            if(skillLevels !=null){
                for (int i = 0; i < skillLevels.Length; i++)
                {
                    sum += skillLevels[i];
                }
            }
            // The skill upgrade prompt is refreshed only while the in-game panel is open and the
            // player is alive; otherwise the count is just stored.
            unallocatedSkillPoint = value; 
            if(TUIManage.m_instance.IsPanelActive("InGamePanel")
                && !Dead)
            {
                TUIManage.m_instance.ShowSkillUpgrade(unallocatedSkillPoint);
            }
        }
    }
    public byte[] SkillLevels
    {
        get
        {
             return skillLevels; 
        }
        set
        {
             skillLevels = value; 
        }
    }
    public short OpenedAuraSkillID
    {
        get { return openedAuraSkillID; }
        set { openedAuraSkillID = value; }
    }
    /// <summary>
    /// 组队标志，我的teamID被别人看见就是这个值

        ///*  1:被自己屏蔽了
        ///*  2: 队友，2byte是队伍ID
        ///* 3:其他队伍，3byte是队伍ID

    ///*  
    /// </summary>
    public byte TeamMark
    {
        get { return teamMark; }
        set {
            teamMark = value;
            
        }
    } public void ShowTowerAttackRangeEffect()
        {
        // Reconciles tower range effects with m_CurrentTowerIDList and m_CurrentTowerStatus, which
        // are read in parallel by index, so the status list needs an entry for each id.
        // m_towerStatus remembers the status last applied per tower, so an unchanged tower keeps
        // its effect and is not rebuilt.
        string effectName=string.Empty;
            if (m_CurrentTowerIDList.Count>0)
            {
            for (int i = 0; i < m_CurrentTowerIDList.Count; i++)
            {    
            // For a known tower with a new status, the old effect is stopped if one was shown, and
            // a new one is built unless the new status is zero.
            if (m_towerStatus.ContainsKey(m_CurrentTowerIDList[i]))
                {
                if(m_towerStatus[m_CurrentTowerIDList[i]] == m_CurrentTowerStatus[i])
                    {
                        continue;
                    }
                    // status 不相同销毁效果
                if(m_towerStatus[m_CurrentTowerIDList[i]] != 0)
                    {
                    LivingObject tower = DataEnvironment.m_instance.MonsterManager.GetLivingById(m_CurrentTowerIDList[i]);
                    if (tower != null)
                        ResourceManager.StopParticle(tower.transform.Find("TowerAttackRange"), true);

                }
                    // The cache takes the new status before the zero check, so a tower switched to
                    // 0 stays cached with 0 and is skipped on the next unchanged pass.
                    m_towerStatus[m_CurrentTowerIDList[i]] = m_CurrentTowerStatus[i];
                if(m_CurrentTowerStatus[i] == 0)
                    {
                        continue;
                     }
            } else
                {
                // A new tower with status 0 is neither cached nor given an effect.
                if (m_CurrentTowerStatus[i] == 0)
                {
                        continue;
                    }
                m_towerStatus.Add(m_CurrentTowerIDList[i], m_CurrentTowerStatus[i]);
                     
                 }
                     //新增 status ！=0的效果
                    effectName = "TowerAttackRange" + m_CurrentTowerStatus[i];
                      // The effect prefab name carries the status, so status 2 loads
                      // "TowerAttackRange2".
                      LivingObject rangedTower = DataEnvironment.m_instance.MonsterManager.GetLivingById(m_CurrentTowerIDList[i]);
                         if (rangedTower != null)
                          {
                         // The tower's AttackRange is divided by 100 to give a uniform scale, so
                         // 450 gives a scale of 4.5 on every axis.
                         float attackRange = (rangedTower as Monster).AttackRange;
                             attackRange /= 100;
                              GameObject rangeEffect = ResourceManager.m_instance.InitEffectObj(effectName, rangedTower.transform.position, Quaternion.identity).gameObject;
                             // Renamed to the fixed name that the StopParticle calls look up with
                             // Find on the tower.
                             rangeEffect.name = "TowerAttackRange";
                               // Parenting to the tower keeps the effect on the tower as it moves.
                               rangeEffect.transform.parent = rangedTower.transform;
                              rangeEffect.transform.localScale = new Vector3(attackRange,attackRange,attackRange);
                      }

                }
            // Towers missing from the new list lose their range effect and their cached status.
            foreach (int id in new List<int>(m_towerStatus.Keys))
            {
                // The keys are iterated from a copied list because entries are removed from
                // m_towerStatus inside this loop.
                if (m_CurrentTowerIDList.Contains(id))
                    continue;
                LivingObject tower = DataEnvironment.m_instance.MonsterManager.GetLivingById(id);
                if (m_towerStatus[id] != 0 && tower != null)
                    ResourceManager.StopParticle(tower.transform.Find("TowerAttackRange"), true);
                m_towerStatus.Remove(id);
            }

            } else if (m_towerStatus.Count != 0)
        {
            // An empty id list means no tower should show a range, so every cached nonzero effect
            // is stopped and the cache is emptied.
            foreach (var pair in m_towerStatus)
            {
                if (pair.Value != 0)
                {
                    LivingObject tower = DataEnvironment.m_instance.MonsterManager.GetLivingById(pair.Key);
                    if (tower != null)
                        ResourceManager.StopParticle(tower.transform.Find("TowerAttackRange"), true);

                }
            }
            m_towerStatus.Clear();
        }
    }
    /// <summary>
    /// 为自己时是队伍ID
    /// </summary>
    public int TeamID
    {
        get { return teamID; }
        set { teamID = value; }
    }
    public short NationCode
    {
        get;
        set;
    }
    #endregion
    #region 方法
    public override Byte GetClassType()
    {
        // Class-type code for a plain player; Summoner inherits it.
        return PLAYER;
    }
    /// <summary>
    /// Applies one shared field update. Most values go through ToString and Convert, but Velocity,
    /// BulletVelocity, Invisible and WeaponEffect are cast directly, so they must arrive as exactly
    /// those types. Unknown field ids are ignored.
    /// </summary>
    public override void SetAroundFieldValue(int fieldId, object objValue)
    {
        int iValue = 0;
        bool bValue = false;
        switch (fieldId)
        {
            case CommonField.Type:
                byte careerIndex = Convert.ToByte(objValue);
                myCareer = careerIndex;
                // The byte indexes CareerManage's Careers array, and assigning tankFace runs its
                // setter's visual setup.
                tankFace = CareerManage.instance.Careers[careerIndex];
                break;
            case CommonField.Dead:
                bValue = Convert.ToBoolean(objValue);
                SetDead(bValue);
                break;

            case CommonField.Level:
                byte level = Convert.ToByte(objValue);
                SetLevel(level);
                break;

            case CommonField.TransformType:
                SetTransformType(Convert.ToSByte(objValue));
                break;
            case CommonField.AuraId:
                iValue = Convert.ToInt32(objValue.ToString());
                SetAura(iValue, HEAD_SKILL_AURA_HORSE);
                break;
            case CommonField.BodyAuraId:
                iValue = Convert.ToInt32(objValue.ToString());
                SetAura(iValue, BODY_SKILL_AURA_HORSE);
                break;
            case CommonField.EffectID:
                iValue = Convert.ToInt32(objValue.ToString());
                SetEncloseEffect(iValue, HEAD_SKILL_AURA);
                break;
            case CommonField.Direction:
                iValue = Convert.ToInt32(objValue.ToString());
                Direction = (short)iValue;
                break;
            case CommonField.Velocity: //设置角色速度
                // Components arrive scaled by 100, so (250, -100) becomes a velocity of (2.5, -1).
                List<short> shortValue = (List<short>)objValue;
                Vector2 speed = new Vector2(shortValue[0], shortValue[1]);
                speed = speed / 100;
                AddVelocity(speed, true);
                break;
            case CommonField.Enhance:
                iValue = Convert.ToInt32(objValue.ToString());
                SetEnhanceEffect((Byte)iValue);
                break;
            case CommonField.HeadEffectID:
                iValue = Convert.ToInt32(objValue.ToString());
                SetHeadEffect((short)iValue, HEAD_SKILL);
                break;
            case CommonField.BodyEffectID:
                iValue = Convert.ToInt32(objValue.ToString());
                SetHeadEffect((short)iValue, BODY);
                break;
            case CommonField.HP:
                iValue = Convert.ToInt32(objValue.ToString());
                SetHp(iValue);
                break;
            case CommonField.BulletSpeed:
                // Parsed as a 16-bit value and divided by 100, so 350 gives a bullet speed of 3.5.
                iValue = Convert.ToInt16(objValue.ToString());
                BulletSpeed = iValue / 100f;
                break;
            case CommonField.TotalHP:
                iValue = Convert.ToInt32(objValue.ToString());
                SetTotalHp(iValue);
                break;
            case CommonField.TotalMP:
                iValue = Convert.ToInt32(objValue.ToString());
                SetTotalMp(iValue);
                break;
            case CommonField.MoveSpeed:
                iValue = Convert.ToInt32(objValue.ToString());
                // Also scaled by 100: 520 sets a speed of 5.2.
                SetSpeed(iValue * 1F / 100);
                break;
            case CommonField.Disappear:
                bValue = Convert.ToBoolean(objValue);
                SetDisappear(bValue);
                break;


            case CommonField.IsSecondAttackMotion:
                bValue = Convert.ToBoolean(objValue);
                IsSecond_Attack_Motion = bValue;
                break;
            case CommonField.RunMotionIndex:
                RunMotionIndex = Convert.ToSByte(objValue);
                break;

            case CommonField.Invisible:
                Invisible = (sbyte)objValue;
                break;
            case CommonField.BulletVelocity:
                // The list holds the bullet's child name under BulletParent followed by its x and
                // y velocity times 100. A bullet that is not found is skipped.
                List<short> bulletV = (List<short>)objValue;
                Vector2 bulletSpeed = new Vector2(bulletV[1], bulletV[2]);
                bulletSpeed = bulletSpeed / 100;
                Transform bullet = DataEnvironment.m_instance.BulletParent.transform.Find(bulletV[0].ToString());
                if (bullet)
                {
                    bullet.GetComponent<MovingObject>().AddVelocity(bulletSpeed);
                }
                break;
            case CommonField.WeaponEffect:
                SetWeaponEffect((sbyte)objValue);

                break;
            case CommonField.HeadHandEffect:
                iValue = Convert.ToSByte(objValue.ToString());
                SetHandEffect((sbyte)iValue, HEAD_SKILL);
                break;
            case CommonField.BodyHandEffect:
                iValue = Convert.ToSByte(objValue.ToString());
                SetHandEffect((sbyte)iValue, BODY_HAND);
                break;
            case CommonField.PeriodHPMisc:
                iValue = Convert.ToInt32(objValue.ToString());
                SetTotalHpMisc(iValue);
                break;
            case CommonField.ConnectPlayerId:
                iValue = Convert.ToInt32(objValue.ToString());
                ConnectPlayerId = iValue;
            break;
            case CommonField.MpMode:
                // The mode byte indexes PeopleHudManager.mpHudColor to tint the mp bar.
                m_hud.transform.Find("frame/mpBar").GetComponent<UISprite>().color = PeopleHudManager.mpHudColor[Convert.ToByte(objValue)];
                break;
        }
    }
    public void SetWeaponEffect(sbyte weaponEffect)
    {
        // Both slots sit under the effect hook registered for WEAPON, as children named "1" and
        // "2".
        LivingObjectEffectManager em = GetComponent<LivingObjectEffectManager>();
        if (weaponEffect == WEAPON_EFFECT_ALL_OFF)
        {
            transform.Find(em.effectHooks[LivingObjectEffectManager.WEAPON] + "/1").gameObject.SetActive(false);
            transform.Find(em.effectHooks[LivingObjectEffectManager.WEAPON] + "/2").gameObject.SetActive(false);
            if (transform.Find(em.effectHooks[LivingObjectEffectManager.WEAPON] + "/1/trigger")){
                string effectKey = transform.Find(em.effectHooks[LivingObjectEffectManager.WEAPON] + "/1/trigger").GetChild(0).name;
                EffectEntry effect = EffectManager.m_instance.GetEffectEntryByKey(effectKey);
                if(effect.skillCDIndex>=0 && this == DataEnvironment.m_instance.ControlPlayer)
                {
                }
            }
        }
        else if (weaponEffect == WEAPON_EFFECT_1_ON || weaponEffect == WEAPON_EFFECT_1_OFF)
        {
            // Slot 1 is shown for 1 and hidden for -1.
            transform.Find(em.effectHooks[LivingObjectEffectManager.WEAPON] + "/1").gameObject.SetActive(weaponEffect == WEAPON_EFFECT_1_ON);
        }
        else
        {
            // Every code other than 0, 1 and -1 lands here, and only 2 shows slot 2.
            transform.Find(em.effectHooks[LivingObjectEffectManager.WEAPON] + "/2").gameObject.SetActive(weaponEffect == WEAPON_EFFECT_2_ON);
        }
    }
    public void SetDisappear(bool bDisappear)
    {
        // The attached display and the object are hidden or shown together; a false argument makes
        // both visible.
        AttachedDisplay(!bDisappear);
        gameObject.SetActive(!bDisappear);
    }
    /// <summary>
    /// 设置角色经验
    /// </summary>
    /// <param name="exp"></param>
    public void SetExp(int exp)
    {
        // Stores the value, then notifies ExpChangeEvent subscribers with the stored next-level
        // requirement.
        Exp = exp;
        ExpChangeEvent(exp, nextLevelExp);
    }
    /// <summary>
    /// 设置角色下一级所需经验值
    /// </summary>
    /// <param name="value"></param>
    public void SetNextLevelExp(int value)
    {
        NextLevelExp = value;
        // Reports the new requirement with the current exp.
        ExpChangeEvent(exp, value);
    }

    public void SetHudInfo(int index, int value)
    {
        // Only the coin count is kept on the player; every index, including the coin count, is
        // forwarded to the UI module's HUD.
        if (index == PlayerField.GamecoinCount)
        {
            Gamecoin = value;
        }
        GlobalManage.m_globaManage.m_uiModule.SetHudInfo(index, value);
    }
    /// <summary>
    /// 设置攻击按钮cd
    /// </summary>
    /// <param name="value"></param>
    public void SetAttackFps(float value)
    {
        AttackFps = value;
    }
    /// <summary>
    /// 设置自己的信息
    /// </summary>
    /// <param name="fieldId"></param>
    /// <param name="objValue"></param>
    public void SetSelfValue(int fieldId, object objValue)
    {
        // Applies one field that only the controlled player receives. Each recognised id either
        // updates a HUD value, a status flag, the attack cooldown or the tower range state.
        int iValue;
        bool bValue = false;
        switch (fieldId)
        {
            case PlayerField.Exp:         //设置角色经验
                iValue = Convert.ToInt32(objValue.ToString());
                SetExp(iValue);
                break;
            case PlayerField.NextLevelExp:
                iValue = Convert.ToInt32(objValue.ToString());
                SetNextLevelExp(iValue);
                break;
            case PlayerField.GamecoinCount:     //设置角色金币
            // These ids share the HUD path with the coin count; only the coin count is also
            // stored on the player.
            case GameConfig.SpriteConstant.SELF_MARK_KILLHERO:
            case GameConfig.SpriteConstant.SELF_MARK_KILLED:
            case GameConfig.SpriteConstant.SELF_MARK_ASSIT:
            case GameConfig.SpriteConstant.SELF_MARK_KILLMONSTER:
                {
                    iValue = Convert.ToInt32(objValue.ToString());
                    SetHudInfo(fieldId, iValue);
                }
                break;

            
            case PlayerField.Hold:
                Hold = Convert.ToBoolean(objValue);
                break;

            case PlayerField.Silent:
                Silent = Convert.ToBoolean(objValue);
                break;

            case PlayerField.Stun:
                Stun = Convert.ToBoolean(objValue);
                break;
            case PlayerField.AttackFps:
                iValue = Convert.ToInt32(objValue.ToString());

                // Divided by 1000, so 1500 sets an attack cooldown of 1.5.
                SetAttackFps(iValue / 1000f);
                break;
            case PlayerField.CurrentTowerIDList:
                // Only stored. The refresh waits for the status list below, which must follow this
                // field.
                m_CurrentTowerIDList = (List<int>)objValue;
                break;
            case PlayerField.CurrentTowerStatus:
                m_CurrentTowerStatus = (List<sbyte>)objValue;
                // The status list triggers the range effect refresh, pairing with the id list
                // stored earlier.
                ShowTowerAttackRangeEffect();
                break;
            case PlayerField.CDReducePercent:
                iValue = Convert.ToSByte(objValue.ToString());
                cdReducePercent = (sbyte)iValue;
                break;
            case PlayerField.SkillCDList:
                List<sbyte> skillCDList = (List<sbyte>)objValue;
                break;
            case PlayerField.ChopMode:
                bValue = Convert.ToBoolean(objValue);
                break;
            case PlayerField.TransMon:
                List< int> transMonList = (List<int>)objValue;
                break;
        }

    }


    /// <summary>
    /// Null until the CurrentTowerIDList self field arrives.
    /// </summary>
    private List<int> m_CurrentTowerIDList;
    private List<sbyte> m_CurrentTowerStatus;
    /// <summary>
    /// Status last applied per tower id. Towers whose new status was 0 on first sight are absent.
    /// </summary>
    private Dictionary<int,sbyte> m_towerStatus=new Dictionary<int, sbyte>();
   
    public override void MyUpdate()
    {
        // Turns toward the server-sent Direction, then clamps each axis of the position between
        // the map's minimum and maximum corners.
        SmoothRotateTo(Direction);
        transform.position = Vector3.Min(transform.position, DiepMapManager.mapMax);
        transform.position = Vector3.Max(transform.position, DiepMapManager.mapMin);
    }
    public override void CloseHud()
    {
        // Hides the current career's child, then clears tankFace; the setter's null path only
        // stores the value.
        base.CloseHud();
        if (tankFace != null)
        {
            transform.Find(tankFace.Key).gameObject.SetActive(false);
            tankFace = null;
        }
    }
    /// <summary>
    /// 切换阵营脸
    /// </summary>
    /// <param name="friend"></param>
    public void ChangeCampFace(bool friend)
    {
        // Enemy face sprites share the friendly sprite's name plus a trailing "2", and both
        // variants are sprites on children of "changeFace".
        if (tankFace == null) Debug.LogError("error");
        SpriteRenderer faceRenderer = transform.Find(tankFace.Key + "/face/face").GetComponent<SpriteRenderer>();
        Sprite faceSprite = faceRenderer.sprite;
        bool enemySprite = faceSprite.name.EndsWith("2");
        // From "faceA2" with friend true, the sprite is taken from "changeFace/faceA"; from
        // "faceA" with friend false, it comes from "changeFace/faceA2". A sprite already on the
        // matching side is left alone.
        if (friend && enemySprite)
        {
            faceRenderer.sprite = transform.Find("changeFace/" + faceSprite.name.Substring(0, faceSprite.name.Length - 1)).GetComponent<SpriteRenderer>().sprite;
        }
        else if (!friend && !enemySprite)
        {
            faceRenderer.sprite = transform.Find("changeFace/" + faceSprite.name + "2").GetComponent<SpriteRenderer>().sprite;
        }
    }
    public override void SetLevel(byte value)
    {
        // After the base level update, the face body is scaled from its TankInfo initial size by
        // the level factor.
        base.SetLevel(value);
        //缩放处理
        Transform body = transform.Find(tankFace.Key);
        Vector3 initSize = body.GetComponent<TankInfo>().initSize;
        body.localScale = initSize * GetLevelScale(1f, 2f, Level);
    }
    /// <summary>
    /// 坦克缩放线性插值,最大仍然是2
    /// </summary>
    /// <param name="level"></param>
    /// <returns></returns>
    public static float GetLevelScale(float start,float end, float level)
    {
        // Level 1 gives start and level 45 gives end, because (level - 1) / 44 runs from 0 to 1;
        // level 23 gives 1.5 for the 1 to 2 range. Mathf.Lerp clamps the factor, so higher levels
        // stay at end.
        return Mathf.Lerp(start, end, (level-1) / 44f);
    }
    public void SetTransformType(sbyte value)
    {
        // The team label is shown only for transform type 1. Its text fills the localized TEAMHUD
        // template with Camp + 1, so camp 0 shows as 1.
        TransformType = value;
        UILabel teamLabel=m_hud.transform.Find("frame/t").GetComponent<UILabel>();
        teamLabel.gameObject.SetActive(value==1);
        teamLabel.text = string.Format( ScriptLocalization.TEAMHUD,Camp+1 );
    }

       #endregion
}
