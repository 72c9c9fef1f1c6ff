// Stand-in for the Unity engine: Resources (no assets here: blank placeholders), JsonUtility, WWW.EscapeURL and AsyncOperation.
using System;
using System.Linq;
using System.Text.Json;

namespace UnityEngine
{
	public class AsyncOperation : YieldInstruction
	{
	}

	public static class Resources
	{
		// A path with no known type is a prefab: a placeholder GameObject, kept out of the scene.
		public static Object Load(string path)
		{
			// Spine's exported skeleton data is an asset of its own type.
			if (path.StartsWith("Animations/SkeletonData/") || path.EndsWith("_SkeletonData"))
				return new Spine.Unity.SkeletonDataAsset { name = System.IO.Path.GetFileName(path) };
			GameObject prefab = new GameObject(System.IO.Path.GetFileName(path));
			prefab.placeholder = true;
			prefab.asset = true;
			return prefab;
		}

		public static T Load<T>(string path) where T : Object
		{
			if (typeof(T) == typeof(GameObject) || typeof(T) == typeof(Object)) return (T)Load(path);
			T asset = (T)Player.Asset(typeof(T));
			asset.name = System.IO.Path.GetFileName(path);
			return asset;
		}

		// A folder holds the assets that the host names for it, else nothing.
		public static T[] LoadAll<T>(string path) where T : Object
		{
			return (Player.FolderItems?.Invoke(path) ?? new string[0]).Select(name =>
			{
				T asset = (T)Player.Asset(typeof(T));
				asset.name = name;
				return asset;
			}).ToArray();
		}

		public static AsyncOperation UnloadUnusedAssets() { return new AsyncOperation(); }
	}

	public static class JsonUtility
	{
		public static string ToJson(object obj) { return JsonSerializer.Serialize(obj, obj.GetType(), new JsonSerializerOptions { IncludeFields = true }); }
	}

	public class WWW : CustomYieldInstruction
	{
		public static string EscapeURL(string s) { return Uri.EscapeDataString(s); }

		public override bool keepWaiting { get { return false; } }
	}
}
