// Stand-in for the Unity engine (see README): Input, fed by the player through PlayerHost (keys, mouse); KeyCode, Touch, TouchPhase.
using System.Collections.Generic;

namespace UnityEngine
{
	public static partial class Input
	{
		internal static readonly List<KeyCode> s_keyQueue = new List<KeyCode>();
		internal static readonly List<int> s_buttonQueue = new List<int>();
		static readonly HashSet<KeyCode> s_keyDown = new HashSet<KeyCode>(), s_keyUp = new HashSet<KeyCode>(), s_keyReleaseNext = new HashSet<KeyCode>();
		static readonly HashSet<int> s_btnDown = new HashSet<int>(), s_btnUp = new HashSet<int>();
		internal static readonly HashSet<int> s_btnReleaseNext = new HashSet<int>();
		// Buttons pressed to be held (a drag): down after their press frame until released.
		internal static readonly HashSet<int> s_btnHeld = new HashSet<int>();

		public static Vector3 mousePosition { get; internal set; }
		/// <summary>
		/// Always 0 here, where Unity reports the touches on a touch screen.
		/// </summary>
		public static int touchCount { get { return 0; } }
		public static Touch[] touches { get { return new Touch[0]; } }

		// A press is down (and held) for one frame and up the frame after.
		internal static void BeginFrame()
		{
			s_keyUp.Clear(); s_keyUp.UnionWith(s_keyReleaseNext); s_keyReleaseNext.Clear();
			s_keyDown.Clear(); s_keyDown.UnionWith(s_keyQueue); s_keyQueue.Clear();
			s_btnUp.Clear(); s_btnUp.UnionWith(s_btnReleaseNext); s_btnReleaseNext.Clear();
			s_btnDown.Clear(); s_btnDown.UnionWith(s_buttonQueue); s_buttonQueue.Clear();
		}
		internal static void EndFrame()
		{
			s_keyReleaseNext.UnionWith(s_keyDown); s_keyDown.Clear(); s_keyUp.Clear();
			s_btnReleaseNext.UnionWith(s_btnDown); s_btnReleaseNext.ExceptWith(s_btnHeld); s_btnDown.Clear(); s_btnUp.Clear();
		}

		/// <summary>
		/// GetKey is true only in the press frame, like GetKeyDown, where Unity keeps it true for
		/// as long as the key is held.
		/// </summary>
		public static bool GetKey(KeyCode key) { return s_keyDown.Contains(key); }
		public static bool GetKeyDown(KeyCode key) { return s_keyDown.Contains(key); }
		public static bool GetKeyUp(KeyCode key) { return s_keyUp.Contains(key); }
		public static bool GetMouseButton(int button) { return s_btnDown.Contains(button) || s_btnHeld.Contains(button); }
		public static bool GetMouseButtonDown(int button) { return s_btnDown.Contains(button); }
		public static bool GetMouseButtonUp(int button) { return s_btnUp.Contains(button); }

		// Horizontal/Vertical from the arrow keys and WASD held this frame; other axes (the scroll wheel) stay 0.
		public static float GetAxis(string axisName)
		{
			// An unknown axis name gives 0 here, where Unity throws; known axes jump to -1, 0 or 1
			// without Unity's smoothing.
			switch (axisName)
			{
				case "Horizontal": return Axis(KeyCode.RightArrow, KeyCode.D) - Axis(KeyCode.LeftArrow, KeyCode.A);
				case "Vertical": return Axis(KeyCode.UpArrow, KeyCode.W) - Axis(KeyCode.DownArrow, KeyCode.S);
				default: return 0f;
			}
		}
		static float Axis(KeyCode a, KeyCode b) { return GetKey(a) || GetKey(b) ? 1f : 0f; }
	}

	public enum TouchPhase { Began = 0, Moved = 1, Stationary = 2, Ended = 3, Canceled = 4 }

	public partial struct Touch
	{
		public int fingerId;
		public Vector2 position;
		public TouchPhase phase;
	}

	public enum KeyCode
	{
		None = 0, Backspace = 8, Tab = 9, Return = 13, Escape = 27, Space = 32,
		Alpha0 = 48, Alpha1, Alpha2, Alpha3, Alpha4, Alpha5, Alpha6, Alpha7, Alpha8, Alpha9,
		A = 97, B, C, D, E, F, G, H, I, J, K, L, M, N, O, P, Q, R, S, T, U, V, W, X, Y, Z,
		Delete = 127,
		UpArrow = 273, DownArrow = 274, RightArrow = 275, LeftArrow = 276,
		F1 = 282, F2, F3, F4, F5, F6, F7, F8, F9, F10, F11, F12,
		RightShift = 303, LeftShift = 304, RightControl = 305, LeftControl = 306, RightAlt = 307, LeftAlt = 308,
		Mouse0 = 323, Mouse1 = 324, Mouse2 = 325,
	}
}
