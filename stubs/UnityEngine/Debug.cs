// Stand-in for the Unity engine: Debug, whose lines go to Player.Logged and the console.
using System;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
	public static class Debug
	{
		public static bool isDebugBuild { get { return Player.DebugBuild; } }

		public static void Log(object message) { Player.Log(Convert.ToString(message)); }

		public static void LogWarning(object message) { Player.Log("Warning: " + message); }

		public static void LogWarning(object message, Object context) { Player.Log("Warning: " + message); }

		public static void LogError(object message) { Player.Log("Error: " + message); }

		public static void LogException(Exception exception)
		{
			while (exception is TargetInvocationException && exception.InnerException != null) exception = exception.InnerException;
			// The stack as Unity shows it: the script's frames, not the engine's reflection calls.
			string[] frames = (exception.StackTrace ?? "").Split(Environment.NewLine);
			string stack = string.Join(Environment.NewLine, frames.TakeWhile(f => !f.Contains(" System.Reflection.") && !f.Contains(" UnityEngine.Player.")));
			Player.Log(exception.GetType().Name + ": " + exception.Message + (stack == "" ? "" : Environment.NewLine + stack));
		}
	}
}
