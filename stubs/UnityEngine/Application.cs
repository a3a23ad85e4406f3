// Stand-in for the Unity engine (see README): Application (scene loading by name through the player's builders, paths, language, settings, Quit), SystemLanguage, RuntimePlatform.
using System;
using System.IO;

namespace UnityEngine
{
	public static partial class Application
	{
		public static int targetFrameRate = -1;
		public static bool runInBackground;
		public static RuntimePlatform platform { get { return RuntimePlatform.LinuxPlayer; } }

		// <repo>/Assets, the repository being the current directory.
		public static string dataPath { get { return Directory.GetCurrentDirectory().Replace('\\', '/') + "/Assets"; } }

		// UNITY_PERSISTENT_DATA_PATH when set (tests isolate with it), else ~/.local/share/tankgame.
		public static string persistentDataPath
		{
			get
			{
				string path = Environment.GetEnvironmentVariable("UNITY_PERSISTENT_DATA_PATH");
				if (string.IsNullOrEmpty(path))
					path = Path.Combine(Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.UserProfile), ".local/share"), "tankgame");
				Directory.CreateDirectory(path);
				return path.Replace('\\', '/');
			}
		}

		// From LC_ALL, else LANG (e.g. zh_CN.UTF-8).
		public static SystemLanguage systemLanguage
		{
			get
			{
				string l = Environment.GetEnvironmentVariable("LC_ALL");
				if (string.IsNullOrEmpty(l)) l = Environment.GetEnvironmentVariable("LANG");
				l = (l ?? "").Replace('-', '_');
				if (l == "" || l == "C" || l.StartsWith("C.") || l == "POSIX" || l.StartsWith("en")) return SystemLanguage.English;
				if (l.StartsWith("zh_CN") || l.StartsWith("zh_SG") || l.StartsWith("zh_Hans")) return SystemLanguage.ChineseSimplified;
				if (l.StartsWith("zh_TW") || l.StartsWith("zh_HK") || l.StartsWith("zh_MO") || l.StartsWith("zh_Hant")) return SystemLanguage.ChineseTraditional;
				if (l.StartsWith("zh")) return SystemLanguage.Chinese;
				if (l.StartsWith("ja")) return SystemLanguage.Japanese;
				if (l.StartsWith("ko")) return SystemLanguage.Korean;
				if (l.StartsWith("fr")) return SystemLanguage.French;
				if (l.StartsWith("de")) return SystemLanguage.German;
				if (l.StartsWith("es")) return SystemLanguage.Spanish;
				if (l.StartsWith("ru")) return SystemLanguage.Russian;
				return SystemLanguage.Unknown;
			}
		}

		public static string loadedLevelName { get { return Engine.s_currentScene; } }

		// The load happens at the end of the frame.
		public static void LoadLevel(string name) { Engine.s_pendingLoad = name; }
		// Reaches progress 0.9 at the end of this frame; the scene loads at the end of a later frame once allowSceneActivation is set.
		public static AsyncOperation LoadLevelAsync(string levelName)
		{
			AsyncOperation op = new AsyncOperation(levelName, false);
			Engine.s_pendingAsync = op;
			return op;
		}

		public static void Quit() { PlayerHost.Quit(); }
		public static void OpenURL(string url) { Debug.Log("OpenURL " + url); }
	}

	public enum SystemLanguage
	{
		Chinese = 6, English = 10, French = 14, German = 15, Japanese = 22, Korean = 23, Russian = 30, Spanish = 34,
		ChineseSimplified = 40, ChineseTraditional = 41, Unknown = 42,
	}

	public enum RuntimePlatform { OSXEditor = 0, WindowsPlayer = 2, WindowsEditor = 7, IPhonePlayer = 8, Android = 11, LinuxPlayer = 13 }
}
