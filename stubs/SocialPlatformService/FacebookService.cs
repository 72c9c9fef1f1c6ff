// Stand-in for the Facebook SDK wrapper: log-in succeeds as a local player, the save is kept in
// a file in SaveFolder and read back (a save that cannot be read fails the fetch), and no invite
// is ever accepted.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.Json;
using UnityEngine;

namespace Melsatra.SocialPlatformService
{
	public class FacebookService : MonoBehaviour, IFacebookService
	{
		static string _saveFolder;
		/// <summary>The folder that stands for the player's saves on the server; the host sets it.</summary>
		public static string SaveFolder
		{
			get { return _saveFolder ?? Path.Combine(Application.persistentDataPath, "facebook"); }
			set { _saveFolder = value; }
		}

		public bool IsLoggedIn { get; private set; }

		public int AcceptedInviteCount { get { return 0; } }

		string SavePath { get { return Path.Combine(SaveFolder, GetFBId() + ".json"); } }

		public void Init(string appKey, Action<bool> callback)
		{
			Debug.Log("facebook: init " + appKey);
			callback(true);
		}

		public void Login(Action<bool> callback)
		{
			IsLoggedIn = true;
			Debug.Log("facebook: logged in as " + GetFBId());
			if (callback != null)
				callback(true);
		}

		public void Logout(Action<bool> callback)
		{
			IsLoggedIn = false;
			if (callback != null)
				callback(true);
		}

		public void SharePost(string link, Action<bool> callback)
		{
			Debug.Log("facebook: share " + link);
			if (callback != null)
				callback(IsLoggedIn);
		}

		public void InviteFriend(string title, string message, Action<bool> callback)
		{
			Debug.Log("facebook: invite " + title + ": " + message);
			if (callback != null)
				callback(IsLoggedIn);
		}

		public void LogPurchase(float amount, Dictionary<string, object> param)
		{
			Debug.Log("facebook: purchase " + amount + " {" + string.Join(", ", param.Select(x => x.Key + "=" + x.Value)) + "}");
		}

		public void FBSave(string data, Action<bool, long> callback)
		{
			long updatedTime = DateTimeOffset.UtcNow.ToUnixTimeSeconds();
			Directory.CreateDirectory(SaveFolder);
			File.WriteAllText(SavePath, data);
			File.SetLastWriteTimeUtc(SavePath, DateTimeOffset.FromUnixTimeSeconds(updatedTime).UtcDateTime);
			callback(true, updatedTime);
		}

		public void FBGetSave(Action<bool, long, Dictionary<string, object>> callback)
		{
			if (!File.Exists(SavePath))
			{
				callback(true, 0, null);
				return;
			}
			string save;
			try
			{
				save = File.ReadAllText(SavePath);
			}
			catch (IOException e)
			{
				Debug.Log("facebook: save not read, " + e.Message);
				callback(false, 0, null);
				return;
			}
			long updatedTime = new DateTimeOffset(File.GetLastWriteTimeUtc(SavePath)).ToUnixTimeSeconds();
			using (var document = JsonDocument.Parse(save))
			{
				callback(true, updatedTime, (Dictionary<string, object>)ToObject(document.RootElement));
			}
		}

		/// <summary>JSON as the SDK hands it on: objects as dictionaries, whole numbers as Int64.</summary>
		static object ToObject(JsonElement element)
		{
			switch (element.ValueKind)
			{
				case JsonValueKind.Object: return element.EnumerateObject().ToDictionary(x => x.Name, x => ToObject(x.Value));
				case JsonValueKind.Array: return element.EnumerateArray().Select(ToObject).ToList();
				case JsonValueKind.String: return element.GetString();
				case JsonValueKind.Number: return element.TryGetInt64(out long number) ? (object)number : element.GetDouble();
				case JsonValueKind.True: return true;
				case JsonValueKind.False: return false;
				default: return null;
			}
		}

		public void CheckInviteSuccess(Action callback)
		{
			if (callback != null)
				callback();
		}

		public void ResetInviteData()
		{
		}

		public string GetFBId()
		{
			return "local_player";
		}
	}
}
