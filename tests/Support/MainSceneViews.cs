using System;
using System.Collections.Generic;
using Melsatra;
using QUARENEX.Managers;
using QUARENEX.Views;
using UnityEngine;

namespace Tests.Support
{
	// MainScene's view side on the engine's scene fill: the ViewManager, whose panels start
	// inactive as the scene holds them, the UpdateManager and the SoundManager, registered as
	// ProjectRoot registers them (the update manager's timer is not started). Every logged line is
	// kept, so a test can see an exception that a frame caught.
	public sealed class MainSceneViews : IDisposable
	{
		public ViewManager ViewManager;
		public readonly List<string> Log = new List<string>();

		public MainSceneViews()
		{
			Player.StartsInactive = type => typeof(BasePanelView).IsAssignableFrom(type);
			Player.Logged += Log.Add;
			UpdateManager updateManager = null;
			SoundManager soundManager = null;
			Player.RegisterScene("MainScene", () =>
			{
				ViewManager = new GameObject("ViewManager").AddComponent<ViewManager>();
				updateManager = new GameObject("UpdateManager").AddComponent<UpdateManager>();
				soundManager = new GameObject("SoundManager").AddComponent<SoundManager>();
			});
			Player.LoadScene("MainScene");
			SC.RegisterSingleton(soundManager);
			soundManager.Init();
			SC.RegisterSingleton(updateManager);
			SC.RegisterSingleton(ViewManager);
		}

		public void Dispose()
		{
			Player.StartsInactive = null;
			Player.Logged -= Log.Add;
		}
	}
}
