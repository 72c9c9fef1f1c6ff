// Stand-in for the Unity engine: PlayerPrefs, kept in the file PlayerPrefs.txt in Application.persistentDataPath (a line per key: type, key, value).
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;

namespace UnityEngine
{
	public static class PlayerPrefs
	{
		static readonly Dictionary<string, object> _values = new Dictionary<string, object>();

		static string FilePath { get { return Path.Combine(Application.persistentDataPath, "PlayerPrefs.txt"); } }

		internal static void Load()
		{
			// Player.Reset and Player.SetDataPaths both call this, which drops every value set
			// since the last Save, whereas in Unity a value that was set stays readable for the
			// rest of the run.
			_values.Clear();
			if (Application.persistentDataPath == "" || !File.Exists(FilePath)) return;
			foreach (string line in File.ReadAllLines(FilePath))
			{
				string[] parts = line.Split('\t');
				if (parts.Length != 3) continue;
				string key = Uri.UnescapeDataString(parts[1]), value = Uri.UnescapeDataString(parts[2]);
				if (parts[0] == "i") _values[key] = int.Parse(value, CultureInfo.InvariantCulture);
				else if (parts[0] == "f") _values[key] = float.Parse(value, CultureInfo.InvariantCulture);
				else _values[key] = value;
			}
		}

		public static void Save()
		{
			if (Application.persistentDataPath == "") return;
			Directory.CreateDirectory(Application.persistentDataPath);
			File.WriteAllLines(FilePath, _values.Select(kv =>
				(kv.Value is int ? "i" : kv.Value is float ? "f" : "s") + "\t" + Uri.EscapeDataString(kv.Key) + "\t"
				+ Uri.EscapeDataString(Convert.ToString(kv.Value, CultureInfo.InvariantCulture))));
		}

		public static bool HasKey(string key) { return _values.ContainsKey(key); }

		public static string GetString(string key) { return GetString(key, ""); }

		public static string GetString(string key, string defaultValue) { return _values.TryGetValue(key, out object v) && v is string s ? s : defaultValue; }

		public static int GetInt(string key) { return GetInt(key, 0); }

		public static int GetInt(string key, int defaultValue) { return _values.TryGetValue(key, out object v) && v is int i ? i : defaultValue; }

		public static float GetFloat(string key) { return GetFloat(key, 0f); }

		public static float GetFloat(string key, float defaultValue) { return _values.TryGetValue(key, out object v) && v is float f ? f : defaultValue; }

		public static void SetString(string key, string value) { _values[key] = value; }

		public static void SetInt(string key, int value) { _values[key] = value; }

		public static void SetFloat(string key, float value) { _values[key] = value; }
	}
}
