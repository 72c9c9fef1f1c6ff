// Stand-in for the Facebook SDK wrapper: the interface the game calls.
using System;
using System.Collections.Generic;

namespace Melsatra.SocialPlatformService
{
	public interface IFacebookService
	{
		void Init(string appKey, Action<bool> callback);
		void Login(Action<bool> callback);
		void Logout(Action<bool> callback);
		void SharePost(string link, Action<bool> callback);
		void InviteFriend(string title, string message, Action<bool> callback);
		void LogPurchase(float amount, Dictionary<string, object> param);
		bool IsLoggedIn { get; }
		void FBSave(string data, Action<bool, long> callback);
		void FBGetSave(Action<bool, long, Dictionary<string, object>> callback);
		int AcceptedInviteCount { get; }
		void CheckInviteSuccess(Action callback);
		void ResetInviteData();
		string GetFBId();
	}
}
