// Stand-in for the IronSource rewarded-video wrapper: an ad is always there, plays at once and
// reports that it was watched.
using System;
using UnityEngine;

namespace Melsatra.AdsService
{
	public class IronSourceService : MonoBehaviour, IAdsService
	{
		ClientIronSourceConfig _config;

		public void Init(ClientIronSourceConfig config)
		{
			_config = config;
			Debug.Log("ads: init " + config.IronSourceAppKey + " for " + config.UserId);
		}

		public void RequestAds()
		{
			Debug.Log("ads: loaded");
		}

		public bool HasAds(string zoneKey)
		{
			return true;
		}

		public void PlayAd(string zoneKey, Action<bool> callback)
		{
			string zoneId;
			_config.ZoneIdDictionary.TryGetValue(zoneKey, out zoneId);
			Debug.Log("ads: played " + zoneKey + " (" + zoneId + ")");
			if (callback != null)
				callback(true);
		}
	}
}
