using System;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text.RegularExpressions;
using Assets.External.InAppPurchase;
using Host;
using Melsatra;
using QUARENEX.Services;
using Xunit;

namespace Tests.Support
{
	// The game started through the host's own code, on a data folder of its own; each command's
	// echo and what the game logged are kept, and an exception that the game logged fails the test.
	public sealed class HostRun : IDisposable
	{
		public readonly string Folder = Directory.CreateTempSubdirectory().FullName;
		readonly StringWriter _output = new StringWriter();
		GameHost _host;

		public void Start(bool enableCheat = false)
		{
			_host = new GameHost(_output);
			_host.Start(Folder, enableCheat);
			AssertNoException();
		}

		public string Output { get { return _output.ToString(); } }

		// Runs the commands, one a line; what they printed.
		public string Run(params string[] commands)
		{
			int from = _output.GetStringBuilder().Length;
			foreach (var command in commands)
				_host.Run(command);
			AssertNoException();
			return _output.ToString().Substring(from);
		}

		// A first start through the create-player panel, to the kitchen with the intro tutorial.
		public void StartAsNewPlayer(string name = "Alice", bool enableCheat = false)
		{
			Start(enableCheat);
			Run("CreatePlayerPanelView.OnMaleButtonClick", "CreatePlayerPanelView.OnNextButtonClick",
				"set CreatePlayerPanelView.PlayerNameText " + name, "CreatePlayerPanelView.OnInputFieldUpdated",
				"CreatePlayerPanelView.OnConfirmNameButtonClick", "CreatePlayerPanelView.OnConfirmPlayerButtonClick", "wait 2");
		}

		// A first start of a development build with cheats, whose create-player panel skips every
		// tutorial: the kitchen with all that the tutorials lock open.
		public void StartPastTutorials()
		{
			Start(enableCheat: true);
			Run("CreatePlayerPanelView.OnSkipAllTutorialButtonClick", "wait 1");
		}

		// Between two starts, the time away: the saved sign-out time is moved back (the next start
		// takes this machine's clock, the server-time request failing here).
		public void MoveSignOutTimeBack(TimeSpan away)
		{
			using (var save = new SQLite.SQLiteConnection(Path.Combine(Folder, "user.gamedata")))
				save.Execute("UPDATE user_data SET sign_out_time = sign_out_time - ?", away.Ticks);
		}

		// The billing stand-in behind the game's IAP service answers unpaid; only a test makes a
		// purchase paid, to check what it grants.
		public static void CompletePurchase(string sku)
		{
			var manager = (IAPManager)typeof(IAPService).GetField("_iapManager", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(SC.Resolve<IAPService>());
			manager.CompletePurchase(sku);
		}

		// "View[i]" for the active view of that class that pick chooses, as the host counts them.
		public static string Nth<T>(Func<T, bool> pick) where T : UnityEngine.MonoBehaviour
		{
			int i = UnityEngine.Player.FindAll<UnityEngine.MonoBehaviour>().OfType<T>().Where(v => v.GetType() == typeof(T) && v.gameObject.activeInHierarchy).ToList().FindIndex(v => pick(v));
			Assert.True(i >= 0, "no such " + typeof(T).Name);
			return typeof(T).Name + "[" + i + "]";
		}

		// Whether a view of that class is active.
		public static bool Shown<T>() where T : UnityEngine.MonoBehaviour
		{
			return UnityEngine.Player.FindAll<T>().Any(v => v.gameObject.activeInHierarchy);
		}

		public void AssertNoException()
		{
			var thrown = Output.Split('\n').Where(l => Regex.IsMatch(l, @"^\w+Exception: ")).ToList();
			Assert.True(thrown.Count == 0, string.Join("\n", thrown));
		}

		public void Dispose()
		{
			// The game quits as a player's does, so the services that outlive it (the IAP service's
			// purchase handlers) let go of it.
			if (_host != null)
				UnityEngine.Application.Quit();
			UnityEngine.Player.Reset();
			UnityEngine.Player.StartsInactive = null;
			UnityEngine.Player.ListItems = null;
			UnityEngine.Player.FirstChild = null;
			try { Directory.Delete(Folder, true); } catch (IOException) { }
		}
	}
}
