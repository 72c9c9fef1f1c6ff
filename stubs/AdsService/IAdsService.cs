// Stand-in for the rewarded-video ads SDK wrapper: the interface the game calls.
using System;

namespace Melsatra.AdsService
{
	public interface IAdsService
	{
		void Init(ClientIronSourceConfig config);
		void RequestAds();
		bool HasAds(string zoneKey);
		void PlayAd(string zoneKey, Action<bool> callback);
	}
}
