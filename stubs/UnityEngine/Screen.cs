// Stand-in for the Unity engine (see README): Screen, sized by the player (default 1280x720); SleepTimeout.
namespace UnityEngine
{
	public static partial class Screen
	{
		public static int width { get; private set; }
		public static int height { get; private set; }
		public static int sleepTimeout = SleepTimeout.SystemSetting;
		static Screen() { width = 1280; height = 720; }
		public static void SetResolution(int width, int height, bool fullscreen) { Screen.width = width; Screen.height = height; }
	}

	public static partial class SleepTimeout
	{
		public const int NeverSleep = -1;
		public const int SystemSetting = -2;
	}
}
