using System.Collections.Generic;
using System.IO;
using System.Text.Json;

namespace Melsatra.iCloudService
{
	/// <summary>
	/// One cloud save: named string and int values plus named files. GetiCloudData gives it as one
	/// JSON string (file bytes in base64) and EncodeFromiCloudString reads such a string back.
	/// </summary>
	public class iCloudStoreData
	{
		/// <summary>
		/// The saved form.
		/// </summary>
		class Bundle
		{
			public Dictionary<string, string> Strings { get; set; } = new Dictionary<string, string>();
			public Dictionary<string, int> Ints { get; set; } = new Dictionary<string, int>();
			public Dictionary<string, byte[]> Files { get; set; } = new Dictionary<string, byte[]>();
		}

		Bundle _bundle = new Bundle();
		Dictionary<string, string> Strings { get { return _bundle.Strings; } }
		Dictionary<string, int> Ints { get { return _bundle.Ints; } }
		Dictionary<string, byte[]> Files { get { return _bundle.Files; } }

		public void AddStringValue(string key, string value)
		{
			Strings[key] = value;
		}

		public void AddIntValue(string key, int value)
		{
			Ints[key] = value;
		}

		/// <summary>
		/// The file is read now, so later changes to it are not in this save.
		/// </summary>
		public void AddFileValue(string key, string filePath)
		{
			Files[key] = File.ReadAllBytes(filePath);
		}

		public bool HasAttKey(string key)
		{
			return Strings.ContainsKey(key) || Ints.ContainsKey(key);
		}

		public bool HasFileKey(string key)
		{
			return Files.ContainsKey(key);
		}

		public string GetStringByKey(string key)
		{
			return Strings[key];
		}

		public int GetIntByKey(string key)
		{
			return Ints[key];
		}

		public byte[] GetFileByKey(string key)
		{
			return Files[key];
		}

		public string GetiCloudData()
		{
			return JsonSerializer.Serialize(_bundle);
		}

		public void EncodeFromiCloudString(string data)
		{
			_bundle = JsonSerializer.Deserialize<Bundle>(data);
		}
	}
}
