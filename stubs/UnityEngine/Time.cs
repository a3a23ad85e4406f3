// Stand-in for the Unity engine (see README): Time, advanced by the player's frames (1/25 s each), scaled by timeScale.
namespace UnityEngine
{
	public static partial class Time
	{
		internal const double FrameSeconds = 0.04;
		internal static double s_time, s_unscaledTime;
		internal static bool s_inFixedUpdate;

		public static float timeScale = 1f;
		public static float fixedDeltaTime = 0.04f;
		public static int frameCount { get; internal set; }
		public static float time { get { return (float)s_time; } }
		public static float unscaledTime { get { return (float)s_unscaledTime; } }
		public static float realtimeSinceStartup { get { return (float)s_unscaledTime; } }
		public static float deltaTime { get { return s_inFixedUpdate ? fixedDeltaTime : (float)(FrameSeconds * timeScale); } }
		public static float unscaledDeltaTime { get { return (float)FrameSeconds; } }
	}
}
