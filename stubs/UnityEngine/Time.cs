// Stand-in for the Unity engine: Time, the clock that Player.Frame advances by a fixed step.
namespace UnityEngine
{
	public static class Time
	{
		internal const float Step = 0.02f;
		internal static double scaledNow, unscaledNow;
		internal static float delta, unscaledDelta;

		public static float timeScale { get; set; } = 1f;

		public static float time { get { return (float)scaledNow; } }

		public static float deltaTime { get { return delta; } }

		public static float unscaledDeltaTime { get { return unscaledDelta; } }

		public static float unscaledTime { get { return (float)unscaledNow; } }

		public static float realtimeSinceStartup { get { return (float)unscaledNow; } }

		public static float fixedDeltaTime { get { return Step; } }
	}
}
