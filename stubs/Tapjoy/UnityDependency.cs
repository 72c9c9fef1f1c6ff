// Stand-in for the Tapjoy SDK's Unity shims: the scene and JSON hooks that the app installs, and
// the scene notices that the SDK's native side would receive (logged, as there is none).
using System;
using UnityEngine;
using UnityEngine.SceneManagement;

namespace TapjoyUnity.Internal.UnityCompat
{
	public class SceneCompat
	{
		internal readonly Scene scene;
		internal readonly bool isValid;
		internal readonly int buildIndex;
		internal readonly string name;
		internal readonly string path;

		public SceneCompat(Scene scene, bool isValid, int buildIndex, string name, string path)
		{
			this.scene = scene;
			this.isValid = isValid;
			this.buildIndex = buildIndex;
			this.name = name;
			this.path = path;
		}
	}

	public static class UnityDependency
	{
		public static Func<int> sceneCount;
		public static Func<SceneCompat> GetActiveScene;
		public static Func<int, SceneCompat> GetSceneAt;
		public static Func<object, string> ToJson;

		public static void OnActiveSceneChanged(SceneCompat oldScene, SceneCompat newScene)
		{
			Debug.Log("Tapjoy: active scene changed to " + newScene.name);
		}

		public static void OnSceneLoaded(SceneCompat scene, int mode)
		{
			Debug.Log("Tapjoy: scene loaded " + scene.name + " mode=" + mode);
		}

		public static void OnSceneUnloaded(SceneCompat scene)
		{
			Debug.Log("Tapjoy: scene unloaded " + scene.name);
		}
	}
}
