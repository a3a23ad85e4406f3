/*
 * Casts a character's active skills from button presses and screen input. DoCastSkill gates a cast
 * through ReadyToCastNextSkill, then either fires it or, for Aoe, Cone, Charge and Line skills,
 * opens a ground indicator that LateUpdate drives from touch or mouse input until the finger
 * lifts. On release the aim point is stored in TargetChoose, the character turns to it, and
 * PrePareCastSkill fires at once or queues Fire as the controller's next event while a skill is
 * playing. Fire ends in SendAttackMessage, which sends a self, ground or target request to the
 * game client. Init must run before DoCastSkill, and ResetSelect closes the indicator state that
 * DoCastSkill opens.
 */
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;

//主栏的技能
public class ActiveSkillAgent : MonoBehaviour
{
    /// <summary>
    /// These strings encode the phase read each frame in LateUpdate. An empty string means no phase
    /// matched, such as a stationary touch or no mouse button, and then none of the three branches
    /// runs that frame.
    /// </summary>
    private const string BEGIN_TOUCH = "0";
    private const string MOVEING_TOUCH = "1";
    private const string END_TOUCH = "2";

    //责任链上一个对象
    private PlayControl m_crtl;

    //留个成员变量是为了减少方法调用的次数，来优化内存和CPU的性能；
    //在Update()方法里判断人物的Transform是不是在频繁调用
    private Transform m_Transform;
    private CharacterAnimation m_Action;

    private bool m_IsSkillIndicatorOn;        //技能指示器是不是已经开启;
    private bool isAClickAfterIndicator;      //选择技能指示器的时候，当前操作是不是第一次点击;

    //选择技能经指示器，用于释放技能提示的特效
    private GameObject m_SkillEffectRangeIndicator;
    //施法范围指示------外部的圈圈

    private GameObject m_SkillCastRange;    

    //选择技能时点的屏幕是否UI
    private bool m_isUILayer;

    //最后一次释放的技能对象
    public ActiveSkill m_currentSkill;

    /// <summary>
    /// 准备释放的技能
    /// </summary>
    private ActiveSkill m_preparingSkill;

    /// <summary>
    /// 初始化
    /// </summary>
    /// <param name="playControl"></param>
    public void Init(PlayControl playControl)
    {
        // Keeps the controller and its transform for later calls, and looks up the animation
        // component on the controller's object.
        m_crtl = playControl;
        m_Transform = playControl.transform;
        m_Action = m_crtl.GetComponent<CharacterAnimation>();
    }

    /// <summary>
    /// 启用MonoBehaviour后的最后一次更新后调用该函数。每帧调用一次
    /// </summary>
    void LateUpdate()
    {
        //当技能指示器开启，即需要点两次屏幕（第一次确定指示器出现的位置，第二次确定方向）
        if (m_IsSkillIndicatorOn)
        {
            // The position defaults to zero and the phase to empty, so a frame with no matching
            // input leaves every branch below untaken.
            var touchPosition2d = Vector2.zero;
            var touchPhase = string.Empty;

            //获得触摸屏幕的坐标点和Phase
            if (Input.touchCount == 2)
            {
                //touch[1]操作摇杆，touch[0]操作技能指示器和攻击按钮
                //此处是让第一次触摸屏幕发生在攻击按钮上时，也能丢技能
                var id = DataEnvironment.m_instance.isFirstTouchSelector ? 0 : 1;
                // One index serves for both position and phase, so only one finger drives the
                // indicator while the other may stay on the joystick.
                touchPosition2d = Input.touches[id].position;
                if (Input.touches[id].phase == TouchPhase.Began)
                {
                    touchPhase = BEGIN_TOUCH;
                }
                else if (Input.touches[id].phase == TouchPhase.Moved)
                {
                    touchPhase = MOVEING_TOUCH;
                }
                else if (Input.touches[id].phase == TouchPhase.Ended)
                {
                    touchPhase = END_TOUCH;
                }
            }
            else
            {
                // With any other touch count the mouse position and left button are used.
                // GetMouseButtonDown is tested before GetMouseButton because the held test is also
                // true on the press frame, so this order keeps a press from reading as a move.
                touchPosition2d = Input.mousePosition;
                if (Input.GetMouseButtonDown(0))
                {
                    touchPhase = BEGIN_TOUCH;
                }
                else if (Input.GetMouseButton(0))
                {
                    touchPhase = MOVEING_TOUCH;
                }
                else if (Input.GetMouseButtonUp(0))
                {
                    touchPhase = END_TOUCH;
                }
            }

            // The screen point gets z = 0 for IsClickUI and ScreenPointToRay.
            Vector3 touchPosition = new Vector3(touchPosition2d.x, touchPosition2d.y, 0);

            if (touchPhase == BEGIN_TOUCH && m_IsSkillIndicatorOn && m_SkillEffectRangeIndicator != null)
            {
                // Only a new press after the indicator opened arms the release. The touch that
                // pressed the skill button therefore cannot cast by lifting. For Aoe the indicator
                // stops following the character and jumps to the pressed ground point. Cone,
                // Charge and Line indicators keep following and only turn during the drag.
                isAClickAfterIndicator = true;
                if (m_crtl.IsClickUI(touchPosition))
                {
                    m_isUILayer = true;
                }
                else if (m_preparingSkill.SelectTargetType == SkillRangeType.Aoe)
                {
                    m_SkillEffectRangeIndicator.GetComponent<FollowTarget>().EndFollow();
                    SetSkillEffectRangePosition(m_SkillEffectRangeIndicator.transform, touchPosition);
                }
            }

            //当技能指示器已经开启，且这次是第二次点击，拖动指示器形成特效之后的点击
            if (touchPhase == MOVEING_TOUCH && isAClickAfterIndicator &&
                   !m_isUILayer) //UI类型的技能不需要实时转动技能指示器，也不需要点击到指定范围
            {
                //给AOE技能放一个释放圈

                if (m_preparingSkill.SelectTargetType == SkillRangeType.Aoe)
                {
                    SetSkillEffectRangePosition(m_SkillEffectRangeIndicator.transform, touchPosition);
                }
                else if (m_preparingSkill.SelectTargetType == SkillRangeType.Cone ||
                         m_preparingSkill.SelectTargetType == SkillRangeType.Charge ||
                         m_preparingSkill.SelectTargetType == SkillRangeType.Line)
                {
                    SetRotation(m_SkillEffectRangeIndicator.transform, touchPosition);
                }
            }

            //离开屏幕那一刻，即技能放出去的那一刻
            if (touchPhase == END_TOUCH && isAClickAfterIndicator)
            {
                // A press that began on UI cancels on release. ResetSelect clears the indicator
                // and restores movement without sending anything.
                if (m_isUILayer)
                {
                    m_isUILayer = false;
                    ResetSelect();
                }
                else
                {
                    // Aoe takes the clamped indicator point as its target. Cone, Charge and Line
                    // project EffectRange forward along the indicator's facing from the character.
                    // Example: facing +X with EffectRange 6 and the character at (2, y, 3) gives
                    // the target (8, y, 3).
                    if (m_preparingSkill.SelectTargetType == SkillRangeType.Aoe)
                    {
                        SetSkillEffectRangePosition(m_SkillEffectRangeIndicator.transform, touchPosition);
                        TargetChoose.m_instance.SetTargetPosition(m_SkillEffectRangeIndicator.transform.position);
                    }
                    else if (m_preparingSkill.SelectTargetType == SkillRangeType.Cone ||
                             m_preparingSkill.SelectTargetType == SkillRangeType.Charge)
                    {
                        SetRotation(m_SkillEffectRangeIndicator.transform, touchPosition);
                        TargetChoose.m_instance.SetTargetPosition(m_Transform.position +
                                                                  m_SkillEffectRangeIndicator.transform.rotation *
                                                                  new Vector3(0, 0, m_preparingSkill.EffectRange));
                    }
                    else if (m_preparingSkill.SelectTargetType == SkillRangeType.Line)
                    {
                        SetRotation(m_SkillEffectRangeIndicator.transform, touchPosition);
                        TargetChoose.m_instance.SetTargetPosition(m_Transform.position +
                                                                  m_SkillEffectRangeIndicator.transform.rotation *
                                                                  new Vector3(0, 0, m_preparingSkill.EffectRange));
                    }

                    //朝向攻击方向
                    Vector3 pos = TargetChoose.m_instance.GetTargetPosition();
                    // Only x and z of the target are used, so the character turns about Y without
                    // tilting.
                    m_Transform.LookAt(new Vector3(pos.x, m_Transform.position.y, pos.z));
                    // ResetSelect runs before the cast so the indicator is cleared and movement
                    // comes back. The cast still works because ResetSelect leaves m_preparingSkill
                    // set.
                    ResetSelect();
                    DataEnvironment.m_instance.ControlPlayer.SetMoveWithSkill(true);
                    PrePareCastSkill(m_preparingSkill.SkillIndex, m_preparingSkill);
                }
            }
        }
    }

    /// <summary>
    /// 普通攻击
    /// </summary>
    public void DoCommonAttack()
    {
        // A normal attack takes the same path as skills, using the career's common attack skill
        // and the normal-attack index. It passes the cooldown and status gates but skips the
        // learned and MP checks.
        DoCastSkill(GameConfig.NormalAttackIndex, DataEnvironment.m_instance.ActiveSkillManager.GetMyCommonAttackSkill(m_crtl.MyCareer));
    }

    /// <summary>
    /// This is the entry point for a skill press, and any failed gate leaves all state unchanged.
    /// For the four ground types it only opens the indicator: it stops the character, remembers the
    /// skill and shows the indicator, and the cast waits for LateUpdate. Other types fire at once
    /// when AnimationClipTime is zero, or else go through PrePareCastSkill.
    /// </summary>
    public void DoCastSkill(int index, ActiveSkill activeSkill)
    {
        //冷却，禁魔免魔等的判断
        //index为-1时为普攻动作
        if (ReadyToCastNextSkill(index, activeSkill))
        {
            //判断技能的目标类型
            if (activeSkill.SelectTargetType == SkillRangeType.Aoe ||
                activeSkill.SelectTargetType == SkillRangeType.Cone ||
                activeSkill.SelectTargetType == SkillRangeType.Charge ||
                activeSkill.SelectTargetType == SkillRangeType.Line)
            {
                m_IsSkillIndicatorOn = true; //标识指示器开启
                m_crtl.m_isControlable = false; //人物停住，不可移动
                m_preparingSkill = activeSkill;
                // Without joystick control the selector is pinned to touch 0; ResetSelect sets it
                // back to false.
                if (!m_crtl.m_IsJoystickControl)
                {
                    //选择范围技能之前手指的index，因为两个手指一直都在，所以使用第一个手指在选择技能之前
                    DataEnvironment.m_instance.isFirstTouchSelector = true;
                }

                // Only Aoe shows the outer cast circle. SetSkillEffectRangePosition reads that
                // circle, which is why LateUpdate calls it for Aoe alone.
                switch (activeSkill.SelectTargetType)
                {
                    case SkillRangeType.Aoe:
                        ShowSkillCastRangeEffect(activeSkill, index);
                        ShowAoeRange(activeSkill);
                        break;
                    case SkillRangeType.Cone:
                        ShowConicAreaEffect(activeSkill, index);
                        break;
                    case SkillRangeType.Charge:
                    case SkillRangeType.Line:
                        ShowLineAreaEffect(activeSkill, index);
                        break;
                }
            }
            else //普攻技能
            {
                //技能前摇时间为0,直接发技能
                if (activeSkill.AnimationClipTime == 0)
                {
                    Fire(index, activeSkill);
                }
                else
                {
                    PrePareCastSkill(index, activeSkill);
                }
            }
        }
    }
    /// <summary>
    /// 检测是不是所有禁锢技能都没有处于禁锢状态
    /// </summary>
    /// <returns></returns>
    public bool ReadyToCastNextSkill(int index, ActiveSkill activeSkill)
    {
        //技能已经在CD,动画TIMER缓冲的时间不算文CD的时间
        if (GlobalManage.m_globaManage.m_uiModule.IsInCD(index))
        {
            // Gates run in order and the first failure returns false: cooldown, learned, MP, then
            // silence, stun, taunt and death. Cooldown, learned, MP and death failures show a tip.
            UITipManager.m_Instance.ShowTip("技能CD!!!!!");
            return false;
        }

        //普通攻击不用判断技能是否习得
        if (index != GameConfig.NormalAttackIndex && index != GameConfig.SummonerSkillIndex && m_crtl.SkillLevels[index] < 1)
        {
            UITipManager.m_Instance.ShowTip("技能未习得");
            return false;
        }

        //MP不足
        if (index != GameConfig.NormalAttackIndex && index != GameConfig.SummonerSkillIndex && IsMPNotEnough(activeSkill, index))
        {
            // This runs after the learned check because IsMPNotEnough indexes MpSpend by level
            // minus one, and a level of 0 would give index -1.
            UITipManager.m_Instance.ShowTip("MP不足!!!!!");
            return false;
        }

        //技能被沉默.
        if (IsSilent())
        {
            // Silence, stun and taunt fail without a tip.
            return false;
        }

        // 技能被眩晕
        if (IsStun())
        {
            return false;
        }

        //技能被嘲讽
        if (IsTaunt())
        {
            return false;
        }

        //该英雄死亡
        if (IsDead())
        {
            UITipManager.m_Instance.ShowTip("死亡,无法释放技能");
            return false;
        }

        return true;
    }
    /// <summary>
    /// 技能点数是不是不足
    /// </summary>
    /// <returns></returns>
    private bool IsMPNotEnough(ActiveSkill activeSkill, int index)
    {
        // MpSpend is per level and zero-based, so level 2 costs MpSpend[1]. The test is strict, so
        // MP equal to the cost is enough.
        return m_crtl.Mp < activeSkill.MpSpend[m_crtl.SkillLevels[index] - 1];
    }
    /// <summary>
    /// 判断自身是不是处于沉默的状态
    /// </summary>
    private bool IsSilent()
    {
        return m_crtl.Silent;
    }
    /// <summary>
    /// 判断自身是否被眩晕
    /// </summary>
    private bool IsStun()
    {
        return m_crtl.Stun;
    }

    /// <summary>
    /// 判断自身是否被嘲讽
    /// </summary>
    private bool IsTaunt()
    {
        return m_crtl.Taunt;
    }



    /// <summary>
    /// 该英雄是否死亡
    /// </summary>
    private bool IsDead()
    {
        return m_crtl.Dead;
    }


    /// <summary>
    /// 选择技能，按AOE计算目标点（点拖阶段的移动）
    /// </summary>
    /// <param name="skillHurtRangeIndicator">指示器对象</param>
    /// <param name="inputPosition">拖拽指示器时点的屏幕坐标</param>
    private void SetSkillEffectRangePosition(Transform skillHurtRangeIndicator, Vector3 inputPosition)
    {
        //该方法计算的坐标点始终是基于地面（FLOOR_Y）
        Ray ray = Camera.main.ScreenPointToRay(inputPosition); //屏幕坐标(或手指坐标)转换成世界坐标
        RaycastHit hit;


        // Only the ground layer is hit here, up to 100 units; a miss leaves the indicator where it
        // was. The hit point is clamped into the cast circle, so a drag outside the circle pins the
        // indicator to its rim.
        if (Physics.Raycast(ray, out hit, 100, 1 << GameConfig.LAYER_GROUND))
        {
            //拿到技能允许释放的范围Collider类型，进行区域碰撞判断检测
            Vector2 hitPoint = new Vector2(hit.point.x, hit.point.z);
            // Distances are measured in the XZ plane only, so the circle's height plays no part.
            Vector2 center = new Vector2(m_SkillCastRange.transform.position.x, m_SkillCastRange.transform.position.z);

            //点击释放点距离施法圈圈中心点的距离
            float dis = Vector2.Distance(hitPoint, center);

            //圈圈的半径
            float radius = m_SkillCastRange.transform.localScale.x / 2;

            //最终施法范围的距离
            float distance = dis < radius ? dis : radius;


            //点击屏幕的点转换成Vector2,快速计算
            Vector2 to = hitPoint - center;
            // Example: a circle centred at (0,0) with localScale.x 10 has radius 5. A hit at (8,6)
            // is 10 away, so distance becomes 5 and the point lands on the rim at (4,3). A hit at
            // (3,4) stays where it is. A hit exactly at the centre normalizes to zero and gives
            // the centre.
            Vector2 dir = to.normalized;

            //最终释放点，允许的情况下就是Touch的点，在施法范围外就是施法范围呢
            Vector2 castPoint = center + dir * distance;
            // The indicator is laid on FLOOR_Y rather than at the hit height.
            skillHurtRangeIndicator.transform.position = new Vector3(castPoint.x, GameConfig.FLOOR_Y, castPoint.y);
        }
    }



    /// <summary>
    /// 通过射线计算当前技能指示器的中的坐标点
    /// </summary>
    /// <returns>拿到技能指示器碰撞的坐标(y=GameConfig.FLOOR_Y)</returns>
    private Vector3 GetPosition(Transform target, Vector3 inputPosition)
    {
        Ray ray = Camera.main.ScreenPointToRay(inputPosition);//屏幕坐标(或手指坐标)转换成世界坐标
        RaycastHit hit;

        if (Physics.Raycast(ray, out hit))
        {
            Vector3 hitPoint = hit.point;
            return new Vector3(hitPoint.x, GameConfig.FLOOR_Y, hitPoint.z);
        }

        return Vector3.zero;
    }

    /// <summary>
    /// 让指示器朝向点击到的地面位置
    /// </summary>
    /// <param name="target">指示器对象</param>
    private void SetRotation(Transform target, Vector3 inputPosition)
    {
        // A ray that misses the ground leaves the last rotation in place, so the release still
        // uses the direction from the last hit.
        Ray ray = Camera.main.ScreenPointToRay(inputPosition);//屏幕坐标(或手指坐标)转换成世界坐标
        RaycastHit hit;

        // The mask is the same ground layer used in SetSkillEffectRangePosition, so aiming and AOE
        // placement hit the same ground. The indicator's own height is kept, so it only turns
        // about Y.
        if (Physics.Raycast(ray, out hit, 100, 1 << GameConfig.LAYER_GROUND))
        {
            Vector3 hitPoint = hit.point;
            target.LookAt(new Vector3(hitPoint.x, target.position.y, hitPoint.z));
        }
    }

    /// <summary>
    /// 技能的动画发出后的状态改变（技能释放动作的衔接）
    /// </summary>
    private void PrePareCastSkill(int skillIndex, ActiveSkill activeSkill)
    {
        //判断角色处于的状态
        if (m_crtl.LivingStatus == LivingObject.LIVING_STATUS_STAND || m_crtl.LivingStatus == LivingObject.LIVING_STATUS_RUN || activeSkill.AnimationClipTime == 0)
        {
            // Standing, running or a zero-length clip fires now. During another skill the cast is
            // queued with SetNextEvent, which captures the index and skill. In any other
            // LivingStatus the call does nothing and the cast is dropped.
            Fire(skillIndex, activeSkill);
        }
        else if (m_crtl.LivingStatus == LivingObject.LIVING_STATUS_SKILL)
        {
            m_crtl.SetNextEvent(() => { Fire(skillIndex, activeSkill); });
        }
    }

    /// <summary>
    /// 选择技能区域之后发射技能
    /// </summary>
    private void Fire(int skillIndex, ActiveSkill activeSkill)
    {
        // Cone, Charge and Line skills go out as line shots (the cast to LineEffectSkill assumes
        // those three types use that class); any other type is sent by its own target type.
        switch (activeSkill.SelectTargetType)
        {
            case SkillRangeType.Cone:
            case SkillRangeType.Charge:
            case SkillRangeType.Line:
                StartCastGroundSkill((LineEffectSkill)activeSkill);
                break;
            default:
                // Aoe also reaches the ground request through this branch. Target types get the
                // currently selected target, which may be null, and then SendAttackMessage sends
                // nothing.
                SendAttackMessage(m_crtl.BulletID, activeSkill, m_crtl.Direction, TargetChoose.m_instance.GetSelectTargetLivingObject());
                break;
        }
    }
    #region 发送及接受技能到服务器

    /// <summary>
    /// 播放改变人物位置特效
    /// </summary>
    /// <param name="ownerID"></param>
    /// <param name="activeSkill"></param>
    /// <param name="targetPos"></param>
    public static void PlayChangePositionTeleportEffect(int ownerID, ChangePositionSkill activeSkill, Vector3 targetPos)
    {
        // An id of -1 skips the effect. Otherwise the effect name is the GameConfig prefix with
        // the id appended.
        int id = activeSkill.TeleportEffect;
        if (id != -1)
        {
            string name = GameConfig.EFFECT_VERTICALEFFEACTSUMMONED + id;
            DataEnvironment.m_instance.SkillEffectAgent.Add_VerticalEffect(ownerID, name, activeSkill, targetPos, Quaternion.identity);
        }
    }




    /// <summary>
    /// The interval in data[0] is in milliseconds and is divided by 1000, so 1500 passes a 1.5
    /// second delay.
    /// </summary>
    System.Collections.IEnumerator StartSkillCDAndSwitchSkillID(int[] data)
    {

        //启动技能CD时间
        return DelayToInvoke.DelayToInvokeDo(() =>
        {
        }, data[0] / 1000.0f);
    }

    /// <summary>
    /// CastSkillRoutin starts and stops these by name plus skill index, so slots 0 to 3 each run
    /// their own coroutine. Stopping one slot leaves the others running.
    /// </summary>
    System.Collections.IEnumerator StartSkillCDAndSwitchSkillID0(int interval)
    {
        return StartSkillCDAndSwitchSkillID(new int[2] { interval, 0 });
    }

    System.Collections.IEnumerator StartSkillCDAndSwitchSkillID1(int interval)
    {
        return StartSkillCDAndSwitchSkillID(new int[2] { interval, 1 });
    }

    System.Collections.IEnumerator StartSkillCDAndSwitchSkillID2(int interval)
    {
        return StartSkillCDAndSwitchSkillID(new int[2] { interval, 2 });

    }

    System.Collections.IEnumerator StartSkillCDAndSwitchSkillID3(int interval)
    {


        return StartSkillCDAndSwitchSkillID(new int[2] { interval, 3 });

    }

    /// <summary>
    /// 释放技能时执行后继方法状态机的改变(无AI驱动)
    /// </summary>
    private void CastSkillRoutin(float animationTime, ActiveSkill skill, Vector3 targetPos)
    {
        // Skills with a positive first cooldown and a real index switch their slot to
        // skill.nextSkill through SkillInfo.
        int skillIndex = skill.SkillIndex;

        if (skill.CdTime[0] > 0 && skillIndex != -1)
        {
            SkillInfo info = DataEnvironment.m_instance.ActiveSkillManager.GetSkillInfoByLocalSkillIndex(skillIndex, m_crtl.MyCareer);

            //取消协程，切换技能ID
            if (info.inChanSkillInterval)
            {
                // A pending switch for this slot is stopped first, so only one runs per slot.
                // Stopping by string only affects coroutines started by the same name on this
                // component.
                StopCoroutine("StartSkillCDAndSwitchSkillID" + skillIndex);
            }
            info.NextSkill(skill.nextSkill, skill.interval);

            if (skill.interval > 0)
            {
                // The interval goes in as the single argument that the string form of
                // StartCoroutine accepts.
                StartCoroutine("StartSkillCDAndSwitchSkillID" + skillIndex, skill.interval);
            }
        }

        m_currentSkill = skill;                      //记录当前技能,第一次点击移动时需要清空

        //技能释放时,清除计划任务
        if (!(skill is SelfSkill && animationTime == 0f))
        {
            //取消其他动作
            m_crtl.LivingStatus = LivingObject.LIVING_STATUS_SKILL;
            // A SelfSkill with zero animation time skips this block, so it neither enters the
            // skill state nor clears queued events.
            m_crtl.ClearNextEvent();

            // The previous follow-up timer is stopped before a new one starts. Without that, a
            // quick second cast could have the first skill's timer end the second skill early.
            StopCoroutine("SkillFinishThenCommonAttack");
            StartCoroutine("SkillCastedAndReadyToDoNextSkill", targetPos);
            StartCoroutine("SkillFinishThenCommonAttack", animationTime);
        }
    }

    /// <summary>
    /// 技能释放之后的处理
    /// </summary>
    /// <param name="targetPos"></param>
    IEnumerator SkillCastedAndReadyToDoNextSkill(Vector3 targetPos)
    {
        //技能施法吟唱发出粒子之后的帧数（如果技能有位移）
        return DelayToInvoke.DelayToInvokeDo(() =>
        {
            // The delay is taken from m_currentSkill when the coroutine starts, while the
            // ChangePositionSkill test reads it again when the delay ends. A dead character is not
            // set back to standing.
            if (!m_crtl.Dead)
            {
                m_crtl.LivingStatus = LivingObject.LIVING_STATUS_STAND;

            }

            if (m_currentSkill is ChangePositionSkill)
            {
                JumpToPosition(m_Transform.GetComponent<LivingObject>().Id, m_Transform, (ChangePositionSkill)m_currentSkill, targetPos);
            }
        }, m_currentSkill.MotionPrepareTime);
    }

    /// <summary>
    /// 此协程用于技能动画播放完成后按照一定规则进行下一技能释放
    /// </summary>
    /// <param name="animationTime"></param>
    /// <returns></returns>
    IEnumerator SkillFinishThenCommonAttack(float animationTime)
    {
        //取消技能引导，开始下一次技能释放
        return DelayToInvoke.DelayToInvokeDo(() =>
        {
            // The skill is cleared first, and the rest runs only if the character is standing
            // again. If nothing is queued, a target is selected, RunMotionIndex is zero or less
            // and the character is not reading, a normal attack is queued, so attacks chain after
            // a skill.
            m_currentSkill = null;
            if (m_crtl.LivingStatus != LivingObject.LIVING_STATUS_STAND) return;
            m_crtl.SetStateStand();
            if (!m_crtl.HasNextEvent() && TargetChoose.m_instance.HasTarget() &&
                m_crtl.RunMotionIndex <= 0 && !m_crtl.IsReadingSth)
            {
                m_crtl.SetNextEvent(() =>
                {
                    DoCommonAttack();
                });
            }
        }, animationTime);
    }

    #endregion

    #region 释放和播放指定区域的技能(Ground的技能)

    /// <summary>
    /// 开始释放范围类型技能
    /// </summary>
    /// <param name="activeSkill"></param>
    public void StartCastGroundSkill(LineEffectSkill activeSkill)
    {
        //非远程发线性技能
        SendAttackMessage(m_crtl.BulletID, activeSkill, m_crtl.Direction);
    }

    #endregion

    #region 提供技能指示范围，及跳跃技能跳跃,及技能释放范围选择目标动作

    /// <summary>
    /// A normal attack's range is read at level 1; other indices use the learned level. The circle
    /// is built once and reused, and each call reactivates it and passes the diameter, so radius 4
    /// gives 8 by 1 by 8.
    /// </summary>
    private void ShowSkillCastRangeEffect(ActiveSkill activeSkill, int skillIndex)
    {
        //技能的释放范围
        float radius = activeSkill.GetCastRange(skillIndex == GameConfig.NormalAttackIndex ? 1 : m_crtl.SkillLevels[skillIndex]);

        // 判断之前是不是激活过（只实例化一次）
        if (!m_SkillCastRange)
        {
            //在初始化的时候，指示器应该默认是关掉的；
            m_SkillCastRange = ResourceManager.m_instance.InitEffectObj("SkillRange", m_Transform.position, Quaternion.identity).gameObject;
            m_SkillCastRange.name = "SkillRange";
            FollowTarget ft = m_SkillCastRange.AddComponent<FollowTarget>();
            ft.SetTarget(m_Transform, -1.47f);
        }

        m_SkillCastRange.gameObject.SetActive(true);
        m_SkillCastRange.GetComponent<FollowTarget>().StartFollow(new Vector3(radius * 2, 1f, radius * 2));
    }

    /// <summary>
    /// This is static, so it can move any jumper that has a PlayerRole. The jumper is held during
    /// the move and released when the move ends. The camera's smoothing is keyed to the owner id.
    /// </summary>
    public static void JumpToPosition(int ownerID, Transform jumper, ChangePositionSkill skill, Vector3 targetPos)
    {
        //摄像机是否跟随发射位移技能的人，NPC只有第一次进入时会使用位移技能，所以不需要摄像机跟随
        //判断本地摄像机跟随的机器人是否跟禁技能释放者
        Camera.main.GetComponent<CSmoothFollow>().SetSmooth(ownerID);
        jumper.GetComponent<PlayerRole>().SetHold(true);
        //跳跃
        if (skill.MoveMode == ChangePositionSkill.MOVE_JUMP)
        {
            // A jump makes one linear hop to targetPos over JumpTime seconds.
            jumper.DOJump(targetPos, 5f, 1, skill.JumpTime, false).SetEase(Ease.Linear).OnComplete(delegate ()
            {
                PlayChangePositionTeleportEffect(ownerID, skill, targetPos);
                jumper.GetComponent<PlayerRole>().Hold = false;
            });
        }
        //平移
        else if (skill.MoveMode == ChangePositionSkill.MOVE_CHARGE)
        {
            // The charge duration is the distance divided by JumpTime times 10. For example, a
            // 12-unit charge with JumpTime 0.4 takes 12 / 4 = 3 seconds. The charger is set to
            // standing when it arrives.
            jumper.DOMove(targetPos, Vector3.Distance(jumper.position, targetPos) / (skill.JumpTime * 10f), false).SetEase(Ease.Linear).OnComplete(delegate ()
            {
                PlayChangePositionTeleportEffect(ownerID, skill, targetPos);
                jumper.GetComponent<PlayerRole>().SetStateStand();
                jumper.GetComponent<PlayerRole>().Hold = false;
            });
        }
        //瞬间移动
        else if (skill.MoveMode == ChangePositionSkill.MOVE_TELEPORT)
        {
            // Teleport lays the jumper on FLOOR_Y at once, and the hold is lifted without waiting.
            jumper.transform.position = new Vector3(targetPos.x, GameConfig.FLOOR_Y, targetPos.z);
            //添加位移特效
            PlayChangePositionTeleportEffect(ownerID, skill, targetPos);
            jumper.GetComponent<PlayerRole>().Hold = false;
        }

    }

    /// <summary>
    /// 显示圆形区域施法指示器，并实时判断攻击范围内的角色
    /// </summary>
    private void ShowAoeRange(ActiveSkill activeSkill)
    {
        // Each cast takes a new indicator that follows the character until LateUpdate's press ends
        // the follow. EffectRange is the radius, so 3 gives a 6 by 6 indicator and an EnemyFinder
        // circle of the same size.
        m_SkillEffectRangeIndicator = ResourceManager.m_instance.InitEffectObj("GroundEffect", m_Transform.position, Quaternion.identity).gameObject;
        m_SkillEffectRangeIndicator.name = "GroundEffect";
        float radius = activeSkill.EffectRange;


        FollowTarget ft = m_SkillEffectRangeIndicator.AddComponent<FollowTarget>();

        ft.SetTarget(m_Transform, -1.47f);

        m_SkillEffectRangeIndicator.GetComponent<FollowTarget>().StartFollow(new Vector3(radius * 2, 1f, radius * 2));

        EnemyFinder ef = m_SkillEffectRangeIndicator.AddComponent<EnemyFinder>();
        // The shape is a circle here, a sector for the cone and a bar for the line, matching the
        // three indicator methods.
        ef.SetShape(EnemyFinder.CIRCLESHAPE, LivingObject.GetEnemyCamp(m_crtl.Camp), radius * 2, radius * 2);
    }

    /// <summary>
    /// The cone starts facing the character's current direction. Its width is the cast range at the
    /// skill's level, and its length is EffectRange, the same reach the release projects forward
    /// for the target point.
    /// </summary>
    private void ShowConicAreaEffect(ActiveSkill activeSkill, int skillIndex)
    {
        m_SkillEffectRangeIndicator = ResourceManager.m_instance.InitEffectObj("GroundAreaEffect", m_Transform.position, Quaternion.identity).gameObject;
        m_SkillEffectRangeIndicator.name = "GroundAreaEffect";
        m_SkillEffectRangeIndicator.transform.rotation = m_Transform.rotation;

        float width = activeSkill.GetCastRange(skillIndex == GameConfig.NormalAttackIndex ? 1 : m_crtl.SkillLevels[skillIndex]);
        float length = activeSkill.EffectRange;

        FollowTarget ft = m_SkillEffectRangeIndicator.AddComponent<FollowTarget>();

        ft.SetTarget(m_Transform, -1.47f);

        m_SkillEffectRangeIndicator.GetComponent<FollowTarget>().StartFollow(new Vector3(width, 1f, length));
        EnemyFinder ef = m_SkillEffectRangeIndicator.AddComponent<EnemyFinder>();
        ef.SetShape(EnemyFinder.SECTORSHAPE, LivingObject.GetEnemyCamp(m_crtl.Camp), width, length);
    }

    /// <summary>
    /// Charge and Line share this bar indicator, sized like the cone but with a bar-shaped
    /// EnemyFinder.
    /// </summary>
    private void ShowLineAreaEffect(ActiveSkill activeSkill, int skillIndex)
    {
        m_SkillEffectRangeIndicator = ResourceManager.m_instance.InitEffectObj("GroundArrowEffect", m_Transform.position, Quaternion.identity).gameObject;
        m_SkillEffectRangeIndicator.name = "GroundArrowEffect";
        m_SkillEffectRangeIndicator.transform.rotation = m_Transform.rotation;

        float width = activeSkill.GetCastRange(skillIndex == GameConfig.NormalAttackIndex ? 1 : m_crtl.SkillLevels[skillIndex]);

        float length = activeSkill.EffectRange;

        FollowTarget ft = m_SkillEffectRangeIndicator.AddComponent<FollowTarget>();
        ft.SetTarget(m_Transform, -1.47f);

        //调整射线的长短
        m_SkillEffectRangeIndicator.GetComponent<FollowTarget>().StartFollow(new Vector3(width, 1f, length));
        EnemyFinder ef = m_SkillEffectRangeIndicator.AddComponent<EnemyFinder>();
        ef.SetShape(EnemyFinder.BARSHAPE, LivingObject.GetEnemyCamp(m_crtl.Camp), width, length);
    }
    #endregion

    #region 发射技能信息
    /// <summary>
    /// 发送攻击信息
    /// </summary>
    /// <param name="bulletid"></param>
    /// <param name="activeSkill"></param>
    /// <param name="direction"></param>
    /// <param name="target"></param>
    public void SendAttackMessage(sbyte bulletid, ActiveSkill activeSkill, short direction,
        LivingObject target = null)
    {
        // The ground types send zero coordinates plus the facing direction. The target types need
        // a non-null target. Any type not listed sends nothing.
        switch (activeSkill.SelectTargetType)
        {
            case SkillRangeType.SelfAura:
                NotifySelfSkillCast(bulletid, activeSkill.Id);
                break;
            case SkillRangeType.Aoe:
            case SkillRangeType.Cone:
            case SkillRangeType.Charge:
            case SkillRangeType.Line:
                NotifyGroundSkillCast(bulletid, activeSkill.Id, 0, 0, direction);
                break;
            case SkillRangeType.Summoner:
            case SkillRangeType.Unknow5:
            case SkillRangeType.Magic:
            case SkillRangeType.VisualSelection:
                if (target != null)
                {
                    NotifyTargetSkillCast(bulletid, activeSkill.Id, target);
                }
                break;
        }
    }

    #endregion

    #region 通知服务器

    /// <summary>
    /// 自身特效施法到服务器
    /// </summary>
    public void NotifySelfSkillCast(int skillIndex, int skillID)
    {
        // The index and id are narrowed without a check. A BulletID of -1 arrives here as int -1
        // and goes out as byte 255.
        GlobalManage.m_globaManage.GameClient.Send(GameMessageFactory.Construct_SELF_SKILL_REQ((byte)skillIndex, (short)skillID));
    }

    /// <summary>
    /// 地面选择技能施法到服务器
    /// </summary>
    public void NotifyGroundSkillCast(int index, int skillID, short x, short y, short direction)
    {
        // The request takes x and y before the direction, then the index as a byte and the skill
        // id.
        GlobalManage.m_globaManage.GameClient.Send(GameMessageFactory.Construct_GROUND_SKILL_REQ(x, y, direction, (byte)index, (short)skillID));
    }

    /// <summary>
    /// 给目标发送技能
    /// </summary>
    public void NotifyTargetSkillCast(int skillIndex, short skillID, LivingObject target)
    {
        // The target is identified by its class type and Id, GameConfig.m_GCD goes first, and the
        // index is narrowed to sbyte.
        byte classType = target.GetClassType();
        int id = target.Id;
        GlobalManage.m_globaManage.GameClient.Send(GameMessageFactory.Construct_TARGET_SKILL_REQ(GameConfig.m_GCD, classType, id, (sbyte)skillIndex, (short)skillID));

    }

    #endregion

    #region 判断目标是否处于攻击范围可选区域


    public bool IsTargetInAttackRange(ActiveSkill activeSkill, Vector3 targetPos, int skillIndex)
    {
        // In range means within the cast range plus the selected target's HurtRange plus 0.2.
        // Example: cast range 5 with HurtRange 1 gives a limit of 6.2. HurtRange comes from the
        // current selection, not from targetPos, and is 0 when nothing is selected. The distance
        // is measured in 3D.
        float castRange = activeSkill.GetCastRange(skillIndex == GameConfig.NormalAttackIndex ? 1 : m_crtl.SkillLevels[skillIndex]);
        float hitRange = 0;
        if (TargetChoose.m_instance.GetSelectTargetLivingObject() != null)
        {
            hitRange = TargetChoose.m_instance.GetSelectTargetLivingObject().HurtRange;
        }

        float distance = Vector3.Distance(m_Transform.position, targetPos);
        return distance <= castRange + hitRange + 0.2f;
    }
    #endregion

    /// <summary>
    /// 将目前使用技能的按钮开关，以及技能指示器变为默认状态
    /// </summary>
    public void ResetSelect()
    {
        // Clears both indicator flags, the visuals, the movement lock set by DoCastSkill and the
        // touch selector. m_preparingSkill and m_isUILayer are left unchanged.
        m_IsSkillIndicatorOn = false;
        isAClickAfterIndicator = false;
        ClearSelectEffect();
        //恢复正常的目标和角色的选择
        m_crtl.m_isControlable = true;
        DataEnvironment.m_instance.isFirstTouchSelector = false;
    }

    /// <summary>
    /// 清除施法中效果
    /// </summary>
    private void ClearSelectEffect()
    {
        // The effect indicator only has its particles stopped and its scale reset and is not
        // deactivated here. The cast circle is hidden for reuse instead. Both checks skip objects
        // that are missing or already inactive.
        if (m_SkillEffectRangeIndicator != null && m_SkillEffectRangeIndicator.activeInHierarchy)
        {
            m_SkillEffectRangeIndicator.transform.localScale = Vector3.one;
            ResourceManager.StopParticle(m_SkillEffectRangeIndicator.transform);
        }

        if (m_SkillCastRange != null && m_SkillCastRange.activeInHierarchy)
        {
            //还原指示器的大小
            m_SkillCastRange.transform.localScale = Vector3.one;
            //隐藏施法范围指示器
            m_SkillCastRange.gameObject.SetActive(false);
        }
    }

}
