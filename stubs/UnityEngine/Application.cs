// Stand-in for the Unity engine: Application, SystemInfo, Screen and their enums.
using System;
using System.Security.Cryptography;
using System.Text;

namespace UnityEngine
{
	public enum SystemLanguage { English, Korean, Japanese, French, ChineseSimplified, ChineseTraditional, Thai }

	public static class Application
	{
		internal static string dataPath = "", assetsPath = "";
		internal static bool quitting;

		public delegate void AdvertisingIdentifierCallback(string advertisingId, bool trackingEnabled, string errorMsg);

		/// <summary>
		/// Unity gives a writable per-app folder; this returns the dataPath field, which stays
		/// empty until something sets it.
		/// </summary>
		public static string persistentDataPath { get { return dataPath; } }

		public static string streamingAssetsPath { get { return assetsPath; } }

		/// <summary>
		/// Fixed values here, never the editor and always playing.
		/// </summary>
		public static bool isEditor { get { return false; } }

		public static bool isPlaying { get { return true; } }

		/// <summary>
		/// Always English here; Unity reports the device's language.
		/// </summary>
		public static SystemLanguage systemLanguage { get { return SystemLanguage.English; } }

		public static int targetFrameRate { get; set; } = -1;

		public static void OpenURL(string url) { Debug.Log("OpenURL: " + url); }

		public static void Quit()
		{
			if (quitting) return;
			quitting = true;
			Player.Broadcast("OnApplicationQuit", null);
			PlayerPrefs.Save();
		}

		// No advertising id on this machine: the callback gets an empty id, tracking off.
		public static bool RequestAdvertisingIdentifierAsync(AdvertisingIdentifierCallback delegateMethod)
		{
			Player.Later(() => delegateMethod("", false, "no advertising id on this machine"));
			return true;
		}
	}

	public static class SystemInfo
	{
		public static string deviceUniqueIdentifier
		{
			get
			{
				byte[] hash = SHA1.HashData(Encoding.UTF8.GetBytes(System.IO.Path.GetFullPath(Application.dataPath == "" ? "." : Application.dataPath)));
				return Convert.ToHexString(hash).ToLowerInvariant();
			}
		}

		public static string deviceModel { get { return "PC"; } }

		public static string operatingSystem { get { return Environment.OSVersion.ToString(); } }
	}

	public static class Screen
	{
		public static int width { get { return 720; } }

		internal static int height { get { return 1280; } }
	}
}
