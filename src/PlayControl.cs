/*
 * Drives the locally controlled player. Joystick events set the facing, buffer a movement message
 * and trigger firing, while MyUpdate, run every frame, sends the buffered move and any direction
 * change to the server about every MOVE_MSG_INTERVAL and runs one queued action. Init must run
 * first to hook up the camera target, the client and the skill agent. OnEnable and OnDisable add
 * and remove the joystick handlers found in DataEnvironment. Firing casts the career's line skill
 * through the skill agent, spaced by AttackFps on server time. Death clears queued work and
 * pending moves, and a level change updates the HUD and zooms the camera.
 */
using UnityEngine;
using System.Collections;
using System;
using System.Collections.Generic;
using DG.Tweening;

public class PlayControl : PlayerRole
{
    public float attackRangeOffset =0.1f;
    public MoveTrace4Client m_moveTrace4Client;
    public GameClient m_client;

    public bool m_isControlable = true;					// 是否响应用户操作
    private bool m_isRightControl = false;              // 右侧控制中
    public bool m_IsJoystickControl = false;			// 摇杆控制中

    /// <summary>
    /// Step, in degrees, that NextRotate snaps joystick angles to.
    /// </summary>
    private int m_sensitivity = 10;
    private int m_lastJoystickDirection = 0;
    public int m_autoSetting = AUTO_NONE;
    /// <summary>
    /// A single slot: a newly queued action replaces the one before it.
    /// </summary>
    private Action m_nextEvent = null;
  
    private Vector2 targetPos = Vector2.zero;

    public bool IsReadingSth { get; set; }//是否正在读信

    public const int AUTO_NONE = 0;
    public const int AUTO_FIRE = 1;
    public const int AUTO_SPIN = 2;
    public const int AUTO_STATE_NUM = 3;
    private const int K_DEVIDE_360 = 36;

    public void Init()
    {
        m_moveTrace4Client = new MoveTrace4Client();
        m_client = GlobalManage.m_globaManage.GameClient;
        
        Camera.main.GetComponent<CSmoothFollow>().target = transform;

        DataEnvironment.m_instance.m_ActiveSkillAgent.Init(this);
        
        m_isControlable = true;
    }
    private string m_selectLivingName;
    long lastJoystickControl = 0;
    public bool IsClickUI(Vector3 position)
    {

        Ray ray = GlobalManage.m_globaManage.m_uiModule.GetMainUICamera().GetComponent<Camera>().ScreenPointToRay(position);
        RaycastHit hit;
    
        // True only if the first thing the UI camera ray hits is on the UI layer; hitting any
        // other layer, or hitting nothing, gives false.
        if (Physics.Raycast(ray, out hit))
        {
 
            if (hit.collider.gameObject.layer == GameConfig.LAYER_UI)
            {
                return true;
            }
            else
            {
                return false;
            }
        }
        else
            return false;
    }
    private bool besideWall = false;
 

    public override void MyUpdate()
    {

        base.MyUpdate();

        // The timer keeps growing while dead, stunned or taunted, so the first report after
        // recovery goes out at once.
        m_moveMsgInterval += Time.deltaTime;
        if (Dead || Stun || Taunt)
        {
            return;
        }
        if (m_moveMsgInterval > GameConfig.MOVE_MSG_INTERVAL)	// 每隔0.2秒向服务器上报位置
        {
            // Only the latest move is kept, because LeftJSMove overwrites m_moveMsg, so at most
            // one move message is sent per interval.
            if (m_moveMsg != null)
            {
                GlobalManage.m_globaManage.GameClient.Send(m_moveMsg);
                m_moveMsg = null;
            }
            if (m_lastDirection != Direction)
            {
                GlobalManage.m_globaManage.GameClient.Send(GameMessageFactory.Construct_DIRECTION_REQ(Direction));
                m_lastDirection = Direction;
            }
            m_moveMsgInterval = 0;
        }

        // A queued action waits while a skill is being cast and runs once the player is back to
        // standing or running; if control is off, it is dropped.
        if (LivingStatus == LIVING_STATUS_STAND || LivingStatus == LIVING_STATUS_RUN)
        {
            if (m_isControlable)
            {
                if (m_nextEvent != null)
                {
                    m_nextEvent();
                    ClearNextEvent();
                }
            }
            else
            {
                ClearNextEvent();
            }
        }

        // Calls Fire every frame while an auto mode is on, relying on Fire's own timer for
        // spacing.
        if (m_autoSetting != AUTO_NONE && tankFace.Number > 0)
        {
            //攻击
            Fire();

            if (m_autoSetting == AUTO_SPIN)
            {
                MovingJoystick move = new MovingJoystick();
                // The axis (sin t, cos t) turns a full circle every 2π seconds, about 6.3 s.
                move.joystickAxis = new Vector2(Mathf.Sin(Time.time), Mathf.Cos(Time.time));
                RightJSMove(move);
            }
        }
    }

    public static int XRoundToY(float x,float y)
    {
        // Returns 0 when x is below half of y, otherwise y as an int: with y 10, x 4 gives 0 and x
        // 6 gives 10.
        return (int)(x*2 < y?0:y);
    }
    public bool IsInJoystickArea(float x,float y)
    {
        // Both tests use a third of the screen height, so the area is a square in the bottom-left
        // corner.
        if(x < Screen.height / 3 && y< Screen.height/3)
        {
            return true;
        }
        return false;
    }
   
    // 当左右侧摇杆开始控制的时候
    private void OnEnable()
    {
        EasyJoystick joyStickMove = DataEnvironment.m_instance.MoveJoyStick;

        EasyJoystick joyStickDirect = DataEnvironment.m_instance.DirectJoyStick;
        joyStickMove.On_JoystickMoveStart += new EasyJoystick.JoystickMoveStartHandler(this.LeftJSMoveStart);
        joyStickMove.On_JoystickMove += new EasyJoystick.JoystickMoveHandler(this.LeftJSMove);
        joyStickMove.On_JoystickMoveEnd += new EasyJoystick.JoystickMoveEndHandler(this.LeftJSMoveEnd);

        joyStickDirect.On_JoystickMoveStart += new EasyJoystick.JoystickMoveStartHandler(this.RightJSMoveStart);
        joyStickDirect.On_JoystickMove += new EasyJoystick.JoystickMoveHandler(this.RightJSMove);
        joyStickDirect.On_JoystickMoveEnd += new EasyJoystick.JoystickMoveEndHandler(this.RightJSMoveEnd);
    }
    /// <summary>
    /// 当右侧控制结束
    /// </summary>
    /// <param name="move"></param>
    void RightJSMoveEnd(MovingJoystick move)
    {
        m_isRightControl = false;
    }
    /// <summary>
    /// 当右侧控制中
    /// </summary>
    /// <param name="move"></param>
    void RightJSMove(MovingJoystick move)
    {
        // A Number below zero skips both turning and firing; zero still goes on to Fire.
        if (tankFace.Number < 0)
        {
            return;
        }

        short nextRotate = NextRotate(move);
        SetDirectionAndNotify(nextRotate);

        Fire();
    }
    private void Fire()
    {
        // Shots are spaced 1000/AttackFps apart on server time; with AttackFps 4 the next one is
        // allowed 250 units later.
        if (TimeHelp.s_serverCurrentTime > m_nextAttackTime)
        {
            if (Dead)
            {
                return;
            }

            // The skill registered under MyCareer must be a LineEffectSkill, or this cast throws.
            LineEffectSkill skill = (LineEffectSkill)DataEnvironment.m_instance.ActiveSkillManager.GetActiveSkillBySkillID(MyCareer);
            DataEnvironment.m_instance.m_ActiveSkillAgent.StartCastGroundSkill(skill);
            m_nextAttackTime = TimeHelp.s_serverCurrentTime + (int)(1000.0f / AttackFps);
        }
    }
    private void SetDirectionAndNotify(short nextRotate)
    {
        // Direction changes only when a weapon transform exists and the snapped angle differs from
        // its z rotation.
        if (weapon)
        {
            if (nextRotate != weapon.eulerAngles.z)
            {
                Direction = nextRotate;
            }
        }
    }

    /// <summary>
    /// 当右侧控制开始
    /// </summary>
    /// <param name="move"></param>
    private void RightJSMoveStart(MovingJoystick move)
    {
        m_isRightControl = true;
    }

    private void OnDisable()
    {
        CancelJoystickEvent();
    }

    /// <summary>
    /// Removing handlers with new delegates works because delegates of the same method and target
    /// compare equal.
    /// </summary>
    public void CancelJoystickEvent()
    {
        EasyJoystick joyStickMove = DataEnvironment.m_instance.MoveJoyStick;
        joyStickMove.On_JoystickMoveStart -= new EasyJoystick.JoystickMoveStartHandler(this.LeftJSMoveStart);
        joyStickMove.On_JoystickMove -= new EasyJoystick.JoystickMoveHandler(this.LeftJSMove);
        joyStickMove.On_JoystickMoveEnd -= new EasyJoystick.JoystickMoveEndHandler(this.LeftJSMoveEnd);

        EasyJoystick joyStickDirect = DataEnvironment.m_instance.DirectJoyStick;
        joyStickDirect.On_JoystickMoveStart -= new EasyJoystick.JoystickMoveStartHandler(this.RightJSMoveStart);
        joyStickDirect.On_JoystickMove -= new EasyJoystick.JoystickMoveHandler(this.RightJSMove);
        joyStickDirect.On_JoystickMoveEnd -= new EasyJoystick.JoystickMoveEndHandler(this.RightJSMoveEnd);
    }
    #region the method of getting Joystick to control

    void LeftJSMoveStart(MovingJoystick move)
    {
       
    }
    /// <summary>
    /// 方向摇杆移动是调用
    /// </summary>
    /// <param name="move"></param>
    void LeftJSMove(MovingJoystick move)
    {
        if (!GameConfig.IsEnableJoystick|| Dead || Stun || Taunt || Hold)
        {
            return;
        }
        // If a damage skill is being cast, the move is queued and runs through
        // SetMoveWithSkill(false) once MyUpdate sees standing or running.
        if (LivingStatus == LIVING_STATUS_SKILL && DataEnvironment.m_instance.m_ActiveSkillAgent.m_currentSkill.isDamageSkill)
        {
            // 如果施法中触发移动则提交新的下个动作到等待队列
            SetNextEvent(() => { SetMoveWithSkill(false); });
        }
        else
        {
            m_IsJoystickControl = true;

            #region 转向

            short nextRotate = NextRotate(move);

            // The left stick turns the player only when the right stick is not steering, Number is
            // above zero and auto mode is off.
            if (!m_isRightControl && tankFace.Number > 0 && m_autoSetting == AUTO_NONE)
            {
                SetDirectionAndNotify(nextRotate);
            }
            #endregion

            #region Move
            // A new move message is built only when the snapped direction changes, more than 4000
            // has passed since the last one, or isAZero() holds; MyUpdate does the sending.
            if (nextRotate != m_lastJoystickDirection || TimeHelp.s_serverCurrentTime - lastJoystickControl > 4000 || this.isAZero()) //客户端现在会周期性的刷新位置,所以这里当位置改变的时候提交
            {
                m_lastJoystickDirection = nextRotate;
                m_moveMsg = GameMessageFactory.Construct_MOVETRACE_REQ(nextRotate);
                lastJoystickControl = TimeHelp.s_serverCurrentTime;
            }
            #endregion
        }
    }
    public static float GetAngleFromVector2(Vector2 pos)
    {
        // Vector2.Angle gives an unsigned 0 to 180; mirroring when y is negative makes it run
        // counter-clockwise from +x over 0 to 360, so (0,-1) gives 270.
        float angle = Vector2.Angle(pos, Vector2.right);
        if (pos.y < 0) angle = 360 - angle;
        return angle;
    }
    short NextRotate(MovingJoystick move)
    {
        float val = GetAngleFromVector2(move.joystickAxis);
        // Snaps to the nearest step: 237 becomes 230 + 10 = 240, 233 becomes 230, and 356 becomes
        // 360, so both 0 and 360 can come out.
        int newAngle = (int)(val / m_sensitivity) * m_sensitivity + XRoundToY(val % m_sensitivity , m_sensitivity);
        return (short)(newAngle);
    }

    /// <summary>
    /// 清理切换目标技能上次选中的对象
    /// </summary>
    public void ClearCloseToTarget()
    {
        // Forgets the pending approach-to-target action and the skill agent's current selection.
        CloseToTargetEvent = null;
        DataEnvironment.m_instance.m_ActiveSkillAgent.ResetSelect();
    }

	/// <summary>
	/// 当摇杆控制结束
	/// </summary>
	/// <param name="move"></param>
	void LeftJSMoveEnd(MovingJoystick move)
	{
	    if (!GameConfig.IsEnableJoystick)
	    {
            return;
	    }
		// 只有当很不控制器抬起的时候终止浩动
		if (m_IsJoystickControl)	
		{
			if (Dead)
			{
				return;
			}
			m_IsJoystickControl = false;
			// With this reset, the next move whose snapped angle isn't 0 builds a message at once.
			m_lastJoystickDirection = 0;
			Message msg = GameMessageFactory.Construct_STOP_MOVETRACE_REQ();
			m_client.Send(msg);
			if (m_moveMsg != null)
			{
				m_moveMsg = null;
				m_moveMsgInterval = 0;
			}
		}
	}

    public Vector2 DealEndPoint(Vector2 startPosition ,Vector2 targetPosition)
    {
        // Returns the point one unit from targetPosition toward startPosition: start (0,0) and
        // target (3,0) give (2,0).
        return GetTowardsVector(targetPosition, startPosition - targetPosition);
    }
	public Vector2 GetTowardsVector(Vector2 endPosition, Vector2 direction)
	{
		float d = 1;
		// Atan covers only -π/2 to π/2, so π is added when x is negative to reach the left half. A
		// zero vector gives 0/0, which is NaN, and so is the result.
		float theta = Mathf.Atan(direction.y / direction.x);
		theta = direction.x < 0 ? Mathf.PI + theta : theta;
		return new Vector2(endPosition.x + d * Mathf.Cos(theta), endPosition.y + d * Mathf.Sin(theta));
	}

    /// <summary>
    /// Throws on an empty list because nearest stays -1.
    /// </summary>
    public LivingObject GetNearestGameObject(List<GameObject> gameObjects)
    {
        // Linear scan by distance to this player; on a tie the earlier entry wins.
        float minDistance = float.MaxValue;
        int nearest = -1;
        for (int i = 0; i < gameObjects.Count; i++)
        {
            float distance = Vector3.Distance(transform.position, gameObjects[i].transform.position);
            if (distance < minDistance)
            {
                minDistance = distance;
                nearest = i;
            }
        }
        return gameObjects[nearest].GetComponent<LivingObject>();
    }

    #endregion
    #region Move Event Queue
    /// <summary>
    /// Overwrites any action already waiting.
    /// </summary>
    public void SetNextEvent(Action e)
    {
        m_nextEvent = e;
    }
    public void ClearNextEvent()
    {
        m_nextEvent = null;
    }
    public bool HasNextEvent()
    {
        return m_nextEvent != null;
    }
    float m_moveMsgInterval = 0;
    Message m_moveMsg = null;
    short m_lastDirection = 0;

    #endregion
    #region Logic Event Handle
   
    long m_nextAttackTime = 0;
    #endregion

    public long liveTime = 0;
    /// <summary>
    /// On death it drops the joystick flag, the target selection and the buffered move. On revival
    /// it reassigns UnallocatedSkillPoint from its own field and records the revival time.
    /// </summary>
    public override void SetDead(bool value, bool aroundChangeDead = false)
    {
        base.SetDead(value, aroundChangeDead);
        if (HasNextEvent())
        {
            ClearNextEvent();
        }
        if (value)
        {
            m_IsJoystickControl = false;
            ClearCloseToTarget();
            m_moveMsg = null;
        }
        else
        {
            UnallocatedSkillPoint = unallocatedSkillPoint;
            liveTime = TimeHelp.s_serverCurrentTime;
 
        }
    }

    private void Start()
    {
        m_action = transform.GetComponent<CharacterAnimation>();
    }
    public override void SetStateStand(bool keepRun = false)
    {
        base.SetStateStand(keepRun);
        if (m_isControlable && !m_IsJoystickControl && Invisible == 0 && RunMotionIndex <= 0 && !IsReadingSth && GlobalManage.m_globaManage.GameClient.DisplayWait())
        {
        }
    }

    private int maxLevelofNewUser = 0;
    public override void SetLevel(byte value)
    {
        if (!transform || tankFace == null)
        {
            return;
        }
        // Analytics fire only for a level above the highest seen by this instance, which starts at
        // 0.
        if (value > maxLevelofNewUser) {
            MyAnalystics.TrackUserOperation("LevelUp", "Lv_" + value);
            maxLevelofNewUser = value;
        }
        base.SetLevel(value);
        // Below level 15 the HUD gets no tankFace.
        if (value < 15)
        {
            TUIManage.m_instance.GetTInGamePanel().Setlevel(value, null);
        }
        else
        {
            TUIManage.m_instance.GetTInGamePanel().Setlevel(value, tankFace);
        }
        //摄像机缩放

        float originalSize = 5.4f;

        float startScale = 35f;
        float endScale = 43.5f;

        // The ratio adds the view bonus from the TankInfo on the child named by tankFace.Key.
        // Ortho size is 5.4 × ratio / 35, tweened over 0.5 s: a ratio of 35 keeps 5.4, and 43.5
        // gives about 6.71.
        float ratio = GetLevelScale(startScale, endScale, Level) + transform.Find(tankFace.Key).GetComponent<TankInfo>().addView;
        Camera.main.DOOrthoSize(originalSize*ratio/startScale, 0.5f).SetEase(Ease.OutCubic);
    }

}
