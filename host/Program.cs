using System;

namespace Host
{
	/// <summary>
	/// The start: `dotnet run --project host -- DATA_FOLDER [--development]`, then commands on standard input.
	/// </summary>
	public static class Program
	{
		public static int Main(string[] args)
		{
			if (args.Length < 1 || args.Length > 2 || args.Length == 2 && args[1] != "--development")
			{
				Console.Error.WriteLine("usage: Host DATA_FOLDER [--development]");
				return 2;
			}
			var host = new GameHost(Console.Out);
			host.Start(args[0], args.Length == 2);
			string line;
			while ((line = Console.ReadLine()) != null)
			{
				try
				{
					if (!host.Run(line))
						return 0;
				}
				catch (Exception e)
				{
					Console.WriteLine("! " + (e.InnerException ?? e).Message);
				}
			}
			host.Run("quit");
			return 0;
		}
	}
}
