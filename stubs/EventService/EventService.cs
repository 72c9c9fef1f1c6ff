// Stand-in for the game-server event SDK. The server's schedule is the JSON file events.json in
// ServerFolder (a list of events; no file, no event); the events not yet ended are active.
// Server time is this machine's clock, in Unix seconds.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.Json;
using UnityEngine;

namespace Melsatra.EventService
{
	public class EventService
	{
		static EventService _instance;
		public static EventService Instance { get { if (_instance == null) _instance = new EventService(); return _instance; } }

		static string _serverFolder;
		/// <summary>The folder that holds the server's event schedule; the host sets it.</summary>
		public static string ServerFolder
		{
			get { return _serverFolder ?? Path.Combine(Application.persistentDataPath, "server"); }
			set { _serverFolder = value; }
		}

		List<ServerEventInfo> _eventList;

		public void Init(string appKey, Action<bool> callback)
		{
			_eventList = null;
			Debug.Log("event: init " + appKey);
			if (callback != null)
				callback(true);
		}

		public void GetActiveEventInfo(Action<List<ServerEventInfo>> callback, bool forceUpdate)
		{
			if (_eventList == null || forceUpdate)
			{
				string path = Path.Combine(ServerFolder, "events.json");
				_eventList = File.Exists(path)
					? JsonSerializer.Deserialize<List<ServerEventInfo>>(File.ReadAllText(path), new JsonSerializerOptions { IncludeFields = true })
					: new List<ServerEventInfo>();
			}
			long now = GetNowServerTime();
			callback(_eventList.Where(x => now <= x.EndTime).ToList());
		}

		public long GetNowServerTime()
		{
			return DateTimeOffset.UtcNow.ToUnixTimeSeconds();
		}
	}
}
