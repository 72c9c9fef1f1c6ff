/*
 * Writes console lines prefixed "I: ", "W: " or "E: " by severity; placeholders such as {0} in the
 * message are filled from the arguments.
 */
using System.Diagnostics;

namespace Melsatra
{
	public static class Logger
	{
		public static void Trace(string message, params object[] arguments)
		{
			System.Console.WriteLine("I: " + message, arguments);
		}

		public static void Warning(string message, params object[] arguments)
		{
			System.Console.WriteLine("W: " + message, arguments);
		}

		public static void Error(string message, params object[] arguments)
		{
			System.Console.WriteLine("E: " + message, arguments);
		}
	}
}
