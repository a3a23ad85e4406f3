// Stand-in for the Unity engine (see README): Debug, logging to the console (stdout, each line prefixed with its kind).
using System;

namespace UnityEngine
{
	public static partial class Debug
	{
		public static void Log(object message) { Console.WriteLine("[Log] " + message); }
		public static void Log(object message, Object context) { Log(message); }
		public static void LogWarning(object message) { Console.WriteLine("[Warning] " + message); }
		public static void LogWarning(object message, Object context) { LogWarning(message); }
		public static void LogError(object message) { Console.WriteLine("[Error] " + message); }
		public static void LogError(object message, Object context) { LogError(message); }
		public static void LogException(Exception exception) { Console.WriteLine("[Exception] " + exception); }
		// Unity draws these lines in the editor's scene view only; there is no scene view here.
		public static void DrawLine(Vector3 start, Vector3 end, Color color) { }
	}
}
