// Stand-in for the device cloud (iCloud) wrapper: what is saved is kept in the file cloud.json
// in CloudFolder, which the host sets, so a save and a restore really work. It lies in src/, not
// stubs/, because it hands on the game's own iCloudStoreData.
using System;
using System.IO;
using UnityEngine;

namespace Melsatra.iCloudService
{
	public class iCloudService
	{
		static string _cloudFolder;
		/// <summary>
		/// The folder that stands for the player's cloud drive; the host sets it.
		/// </summary>
		public static string CloudFolder
		{
			get { return _cloudFolder ?? Path.Combine(Application.persistentDataPath, "icloud"); }
			set { _cloudFolder = value; }
		}

		string CloudPath { get { return Path.Combine(CloudFolder, "cloud.json"); } }

		public void Init(Action<bool> callback)
		{
			Directory.CreateDirectory(CloudFolder);
			callback(true);
		}

		/// <summary>
		/// Answers false when the drive cannot take the save.
		/// </summary>
		public void AddDataToCloud(iCloudStoreData data, Action<bool> callback)
		{
			try
			{
				File.WriteAllText(CloudPath, data.GetiCloudData());
			}
			catch (Exception e) when (e is IOException || e is UnauthorizedAccessException)
			{
				Debug.Log("icloud: not saved, " + e.Message);
				callback(false);
				return;
			}
			Debug.Log("icloud: saved");
			callback(true);
		}

		/// <summary>
		/// Answers null when nothing was saved.
		/// </summary>
		public void GetFileFromCloud(Action<iCloudStoreData> callback)
		{
			iCloudStoreData data = null;
			if (File.Exists(CloudPath))
			{
				data = new iCloudStoreData();
				data.EncodeFromiCloudString(File.ReadAllText(CloudPath));
			}
			callback(data);
		}
	}
}
