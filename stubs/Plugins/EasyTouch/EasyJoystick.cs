// Stand-in for the EasyTouch plug-in's joysticks (see README): EasyJoystick raises its move events from the axis the
// player sets through HostSetAxis (a non-zero axis starts and moves every frame, a zero axis or disabling ends).
using UnityEngine;

public class MovingJoystick
{
	public Vector2 joystickAxis;
}

public class EasyJoystick : MonoBehaviour
{
	public delegate void JoystickMoveStartHandler(MovingJoystick move);
	public delegate void JoystickMoveHandler(MovingJoystick move);
	public delegate void JoystickMoveEndHandler(MovingJoystick move);

	public event JoystickMoveStartHandler On_JoystickMoveStart;
	public event JoystickMoveHandler On_JoystickMove;
	public event JoystickMoveEndHandler On_JoystickMoveEnd;

	public bool enable = true;
	Vector2 m_axis;
	bool m_moving;

	public void HostSetAxis(Vector2 axis) { m_axis = axis; }

	void Update()
	{
		bool held = enable && (m_axis.x != 0f || m_axis.y != 0f);
		if (held)
		{
			if (!m_moving) { m_moving = true; if (On_JoystickMoveStart != null) On_JoystickMoveStart(new MovingJoystick { joystickAxis = m_axis }); }
			if (On_JoystickMove != null) On_JoystickMove(new MovingJoystick { joystickAxis = m_axis });
		}
		else if (m_moving)
		{
			m_moving = false;
			if (On_JoystickMoveEnd != null) On_JoystickMoveEnd(new MovingJoystick { joystickAxis = Vector2.zero });
		}
	}
}
