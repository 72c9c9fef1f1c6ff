// Stand-in for the Unity engine: Mathf and Random.
using System;

namespace UnityEngine
{
	public static class Mathf
	{
		public static float Abs(float f) { return Math.Abs(f); }

		public static int Clamp(int value, int min, int max) { return value < min ? min : value > max ? max : value; }

		internal static float Clamp01(float value) { return value < 0f ? 0f : value > 1f ? 1f : value; }

		public static float Floor(float f) { return (float)Math.Floor(f); }

		public static int FloorToInt(float f) { return (int)Math.Floor(f); }
	}

	public static class Random
	{
		internal static System.Random source = new System.Random(0);

		// The upper bound is excluded, as in Unity's int overload.
		public static int Range(int min, int max) { return max <= min ? min : source.Next(min, max); }
	}
}
