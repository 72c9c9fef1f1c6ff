// Stand-in for the Unity engine: UnityEngine.SceneManagement (Scene, SceneManager); the scenes are those the host registers with Player.RegisterScene.
using UnityEngine.Events;

namespace UnityEngine.SceneManagement
{
	public enum LoadSceneMode { Single = 0, Additive = 1 }

	public struct Scene
	{
		internal int handle;
		internal string sceneName;
		internal int index;

		public string name { get { return sceneName; } }

		public string path { get { return sceneName == null ? null : "Assets/Scenes/" + sceneName + ".unity"; } }

		public int buildIndex { get { return handle == 0 ? -1 : index; } }

		public bool IsValid() { return handle != 0; }
	}

	public static class SceneManager
	{
		internal static Scene active;

		public static event UnityAction<Scene, LoadSceneMode> sceneLoaded;
		public static event UnityAction<Scene> sceneUnloaded;
		public static event UnityAction<Scene, Scene> activeSceneChanged;

		public static int sceneCount { get { return active.IsValid() ? 1 : 0; } }

		public static Scene GetActiveScene() { return active; }

		/// <summary>
		/// The index is ignored and every index gives the active scene; in Unity it picks among the
		/// loaded scenes, while here at most one is loaded.
		/// </summary>
		public static Scene GetSceneAt(int index) { return active; }

		// Loads at the end of the frame, as Unity does.
		public static void LoadScene(string sceneName) { Player.pendingScene = sceneName; }

		internal static void RaiseUnloaded(Scene old)
		{
			if (old.IsValid()) Player.Call(() => sceneUnloaded?.Invoke(old));
		}

		internal static void RaiseLoaded(Scene old, Scene scene)
		{
			Player.Call(() => sceneLoaded?.Invoke(scene, LoadSceneMode.Single));
			Player.Call(() => activeSceneChanged?.Invoke(old, scene));
		}

		internal static void ClearEvents() { sceneLoaded = null; sceneUnloaded = null; activeSceneChanged = null; }
	}
}
