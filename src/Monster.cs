/*
 * A monster entity. It reports the MONSTER class type, applies field updates one field id at a
 * time through SetAroundFieldValue, rescales itself by level, and clamps its position to the map
 * bounds every frame. Most numeric fields arrive boxed and are converted to int. Velocity and
 * speed arrive in hundredths and are divided by 100.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

[RequireComponent(typeof(CharacterAnimation))]
[RequireComponent(typeof(LivingObjectEffectManager))]
public class Monster : LivingObject {
    public string key;


    public string monsterID;

    public bool isHeroDummy;

    byte monsterType;
    public byte MonsterType
    {
        get { return monsterType; }
        set { monsterType = value; }
    }


    byte quality;
    public byte Quality
    {
        get { return quality; }
        set { quality = value; }
    }

    byte articleMark;
    public byte ArticleMark
    {
        get { return articleMark; }
        set { articleMark = value; }
    }
    string triggerKey;
    public string TriggerKey
    {
        get { return triggerKey; }
        set { triggerKey = value; }
    }

    short attackRange;
    public short AttackRange {
        get { return attackRange; }
        set { attackRange = value; }
    }

    /// <summary>
    /// 送检返回当前classtype，具体look  public const 参数
    /// </summary>
    /// <returns></returns>
    public override byte GetClassType()
    {
        return MONSTER;
    }
    public override bool isBuilding()
    {
        // Categories 0, 3 and 5 are treated as buildings.
        return Category == 5 || Category == 0 || Category == 3;
    }
    public override void SetAroundFieldValue(int fieldId, object value)
    {
        int temp = 0;
        switch (fieldId)
        {
            case CommonField.Dead:
                SetDead((bool)value, false);
                break;
            case CommonField.AuraId:     // 光环特效 
                // Going through ToString and Convert.ToInt32 accepts any boxed numeric type. In
                // contrast, the HP, TotalHP and Invisible cases unbox directly and need exactly
                // int, int and sbyte.
                temp = Convert.ToInt32(value.ToString());
                SetAura(temp, 0);
                break;
            case CommonField.BodyAuraId:// 部分功能光环特效
                temp = Convert.ToInt32(value.ToString());
                SetAura(temp, 1);
                break;
            case CommonField.EffectID://隔离地带;
                temp = Convert.ToInt32(value.ToString());
                SetEncloseEffect(temp, 0);
                break;

            case CommonField.Direction:
                temp = Convert.ToInt32(value.ToString());
                Direction = (short)temp;
                break;
            case CommonField.Velocity:
                List<short> velocityValues = (List<short>)value;
                // The velocity components arrive as shorts in hundredths, so (250, -100) becomes
                // (2.5, -1.0) and is pushed through AddVelocity with true.
                Vector2 velocity = new Vector2(velocityValues[(int)Velocity_id.TUMBLING_X], velocityValues[(int)Velocity_id.TUMBLING_Y]) / 100;
                AddVelocity(velocity, true);
                break;
            case CommonField.HeadEffectID:     // 头顶特效
                temp = Convert.ToInt32(value.ToString());
                SetHeadEffect((short)temp, 0);
                break;
            case CommonField.BodyEffectID:    // 部分功能头顶特效
                temp = Convert.ToInt32(value.ToString());
                SetHeadEffect((short)temp, 1);
                break;
            case CommonField.HP:
                SetHp((int)value);
                // The health bar appears only while the monster is hurt but alive, so an untouched
                // or dead monster does not turn it on here.
                if (HP < totalHP && HP > 0)
                {
                    m_hud.SetActive(true);
                }
                break;
            case CommonField.TotalHP:
                // Writes the field directly, so no event fires.
                totalHP = (int)value;
                break;
            case CommonField.MoveSpeed:
                temp = Convert.ToInt32(value.ToString());
                float speed = temp;
                // Example: a value of 350 becomes a speed of 3.5.
                speed /= 100; SetSpeed(speed);
                break;
            case CommonField.Invisible:
                SetInvisible((sbyte)value);
                break;
            case CommonField.BulletVelocity:
                List<short> bulletValues = (List<short>)value;
                // Element 0 is the bullet's child name under BulletParent, and the velocity
                // components sit one slot later than in the Velocity case. If the bullet is not
                // found, the update is ignored.
                Vector2 bulletVelocity = new Vector2(bulletValues[(int)Velocity_id.TUMBLING_X + 1], bulletValues[(int)Velocity_id.TUMBLING_Y + 1]) / 100;
                Transform bullet = DataEnvironment.m_instance.BulletParent.transform.Find(bulletValues[0].ToString());
                if (bullet)
                {
                    bullet.GetComponent<MovingObject>().AddVelocity(bulletVelocity, false);
                }
                break;
            case CommonField.ConnectPlayerId:
                temp = Convert.ToInt32(value.ToString());
                ConnectPlayerId = temp;
                break;

        }
    }

    protected override void ResetColor()
    {
    }

    // Use this for initialization
    void Start()
    {
        // Using the monster's own transform as the weapon makes SmoothRotateTo turn the whole
        // monster.
        weapon = transform;

        monsterID = Id.ToString();
    }

    public override void SetLevel(byte value)
    {
        base.SetLevel(value);

        // Applies the base level change first, so the scale is computed from the new Level.
        transform.localScale = Vector3.one * PlayerRole.GetLevelScale(1, 2, Level);
    }
    // Update is called once per frame
    public override void MyUpdate()
    {
        // Clamps each axis separately between mapMin and mapMax, so a monster pushed past an edge
        // stays on it.
        transform.position = Vector3.Min(transform.position, DiepMapManager.mapMax);
        transform.position = Vector3.Max(transform.position, DiepMapManager.mapMin);
    }


}
