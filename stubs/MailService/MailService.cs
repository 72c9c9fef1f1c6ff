// Stand-in for the game-server mail SDK. The server's mailbox for this device is the JSON file
// mail.json in ServerFolder (a list of mails; no file, no mail). A collected mail is removed for
// good: its id is kept in a table of the local SQLite database that the game hands over.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.Json;
using SQLite;
using UnityEngine;

namespace Melsatra.MailService
{
	public class MailService
	{
		static MailService _instance;
		public static MailService Instance { get { if (_instance == null) _instance = new MailService(); return _instance; } }

		static string _serverFolder;
		/// <summary>The folder that holds the server's mailbox; the host sets it.</summary>
		public static string ServerFolder
		{
			get { return _serverFolder ?? Path.Combine(Application.persistentDataPath, "server"); }
			set { _serverFolder = value; }
		}

		SQLiteConnection _connection;
		List<MailInfo> _mailList;

		public void Init(SQLiteConnection connection, string deviceId, string appKey, Action<bool> callback)
		{
			SetSQLiteConnection(connection);
			_mailList = null;
			Debug.Log("mail: init " + appKey + " for " + deviceId);
			if (callback != null)
				callback(true);
		}

		public void SetSQLiteConnection(SQLiteConnection connection)
		{
			_connection = connection;
			_connection.Execute("CREATE TABLE IF NOT EXISTS MailServiceRemovedMail (MailId INTEGER PRIMARY KEY)");
		}

		public void GetMailList(Action<List<MailInfo>> callback, bool forceUpdate)
		{
			callback(LoadMailList(forceUpdate).ToList());
		}

		public void RemoveMail(int mailId, Action<MailInfo> callback)
		{
			var mailInfo = LoadMailList(false).FirstOrDefault(x => x.MailId == mailId);
			if (mailInfo != null)
			{
				_connection.Execute("INSERT OR IGNORE INTO MailServiceRemovedMail (MailId) VALUES (?)", mailId);
				_mailList.Remove(mailInfo);
			}
			callback(mailInfo);
		}

		List<MailInfo> LoadMailList(bool forceUpdate)
		{
			if (_mailList == null || forceUpdate)
			{
				string path = Path.Combine(ServerFolder, "mail.json");
				var removed = _connection.QueryScalars<int>("SELECT MailId FROM MailServiceRemovedMail");
				_mailList = File.Exists(path)
					? JsonSerializer.Deserialize<List<MailInfo>>(File.ReadAllText(path), new JsonSerializerOptions { IncludeFields = true }).Where(x => !removed.Contains(x.MailId)).ToList()
					: new List<MailInfo>();
			}
			return _mailList;
		}
	}
}
