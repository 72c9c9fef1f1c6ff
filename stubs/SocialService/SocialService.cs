// Stand-in for the Google Play Games achievements wrapper: signs in as the local player and
// logs the achievements it would report.
using System;
using UnityEngine;

namespace QUARENEX.Services
{
	public class SocialService
	{
		public bool Inited { get; private set; }

		public bool CanInitAtBegin()
		{
			return true;
		}

		public void Init(Action<bool> callback)
		{
			Inited = true;
			Debug.Log("google play: signed in as the local player");
			if (callback != null)
				callback(true);
		}

		public bool ReportAchievementProgress(string achievementId, float progress)
		{
			if (Inited)
				Debug.Log("google play: achievement " + achievementId + " " + progress + "%");
			return Inited;
		}

		public void ShowAchievements()
		{
			Debug.Log("google play: show achievements");
		}
	}
}
