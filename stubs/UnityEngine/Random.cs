// Stand-in for the Unity engine (see README): Random, seeded from the clock as Unity's is.
using System;

namespace UnityEngine
{
	public static partial class Random
	{
		static System.Random s_rng = new System.Random(Environment.TickCount);

		public static int seed { set { s_rng = new System.Random(value); } }
		public static void InitState(int s) { s_rng = new System.Random(s); }
		/// <summary>
		/// NextDouble never returns 1, so value and the float Range here never reach their upper
		/// end; Unity's include it.
		/// </summary>
		public static float value { get { return (float)s_rng.NextDouble(); } }
		public static float Range(float min, float max) { return min + (float)s_rng.NextDouble() * (max - min); }
		public static int Range(int min, int max) { return max <= min ? min : s_rng.Next(min, max); }
		public static Vector2 insideUnitCircle
		{
			get { double a = s_rng.NextDouble() * Math.PI * 2, r = Math.Sqrt(s_rng.NextDouble()); return new Vector2((float)(Math.Cos(a) * r), (float)(Math.Sin(a) * r)); }
		}
		public static Vector3 onUnitSphere
		{
			get { double z = s_rng.NextDouble() * 2 - 1, a = s_rng.NextDouble() * Math.PI * 2, r = Math.Sqrt(1 - z * z); return new Vector3((float)(Math.Cos(a) * r), (float)(Math.Sin(a) * r), (float)z); }
		}
		public static Vector3 insideUnitSphere { get { return onUnitSphere * (float)Math.Pow(s_rng.NextDouble(), 1.0 / 3.0); } }
		public static Quaternion rotation { get { return Quaternion.Euler(Range(0f, 360f), Range(0f, 360f), Range(0f, 360f)); } }
	}
}
