namespace TapjoyUnity.Internal
{
	using Internal.UnityCompat;
	using UnityEngine;
	using UnityEngine.SceneManagement;

	/// <summary>
	/// Initializes the Tapjoy Unity plugin.
	/// </summary>
	public sealed class TapjoyUnityInit : MonoBehaviour
	{
		/// <summary>
		/// Static so the setup runs once per process even if several instances wake or scenes
		/// reload.
		/// </summary>
		private static bool initialized = false;

		/// <summary>
		/// Unity lifecycle method called when the script instance is created.
		/// </summary>
		private void Awake()
		{
			if (initialized) { return; }
			initialized = true;

			// Install the necessary bindings.
			ApiBindingAndroid.Install();

			// Register events for when scenes change.
			SceneManager.activeSceneChanged += (oldScene, newScene) => UnityDependency.OnActiveSceneChanged(Wrap(oldScene), Wrap(newScene));
			// The load mode is passed on as its int value.
			SceneManager.sceneLoaded += (scene, mode) => UnityDependency.OnSceneLoaded(Wrap(scene), (int)mode);
			SceneManager.sceneUnloaded += scene => UnityDependency.OnSceneUnloaded(Wrap(scene));

			// Install our scene support shims.
			UnityDependency.sceneCount = () => SceneManager.sceneCount;
			// Shims are lambdas, so each call reads the live SceneManager state rather than a
			// snapshot.
			UnityDependency.GetActiveScene = () => Wrap(SceneManager.GetActiveScene());
			UnityDependency.GetSceneAt = (index) => Wrap(SceneManager.GetSceneAt(index));

			// Install our JsonUtility support shim.
			UnityDependency.ToJson = JsonUtility.ToJson;
		}

		/// <summary>
		/// Copies the scene fields into a SceneCompat so the plugin side needs no direct Scene
		/// type.
		/// </summary>
		private static SceneCompat Wrap(Scene scene)
		{
			return new SceneCompat(scene, scene.IsValid(), scene.buildIndex, scene.name, scene.path);
		}
	}
}
