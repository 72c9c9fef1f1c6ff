// Stand-in for Google Play Games: sign-in always succeeds, as a local player.
using System;
using UnityEngine.SocialPlatforms;

namespace GooglePlayGames
{
	public class PlayGamesPlatform
	{
		static PlayGamesPlatform _instance;
		readonly PlayGamesLocalUser _localUser = new PlayGamesLocalUser();

		public static PlayGamesPlatform Instance
		{
			get
			{
				if (_instance == null) _instance = new PlayGamesPlatform();
				return _instance;
			}
		}

		public static PlayGamesPlatform Activate()
		{
			return Instance;
		}

		public ILocalUser localUser { get { return _localUser; } }

		/// <summary>
		/// silent is ignored here; the real Play Games sign-in can fail or show its own UI.
		/// </summary>
		public void Authenticate(Action<bool> callback, bool silent)
		{
			_localUser.authenticated = true;
			callback(true);
		}
	}

	internal class PlayGamesLocalUser : ILocalUser
	{
		public bool authenticated { get; set; }
	}
}
