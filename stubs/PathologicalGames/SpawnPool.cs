// Stand-in for PathologicalGames PoolManager: a pool spawns instances of a prefab under a parent,
// reusing the ones that were despawned, and despawns them (deactivated, back under the pool), also
// after a delay.
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace PathologicalGames
{
	public class SpawnPool : MonoBehaviour
	{
		internal string poolName = "";

		readonly Dictionary<string, GameObject> _prefabs = new Dictionary<string, GameObject>();
		readonly Dictionary<GameObject, List<Transform>> _despawned = new Dictionary<GameObject, List<Transform>>();
		readonly Dictionary<Transform, GameObject> _spawned = new Dictionary<Transform, GameObject>();

		void Awake()
		{
			if (poolName == "") poolName = gameObject.name;
			SpawnPoolsDict.Add(this);
		}

		public Transform Spawn(GameObject prefab, Transform parent)
		{
			if (!_prefabs.ContainsKey(prefab.name)) _prefabs[prefab.name] = prefab;
			if (parent == null) parent = transform;
			Transform instance = null;
			List<Transform> free;
			if (_despawned.TryGetValue(prefab, out free))
			{
				while (instance == null && free.Count > 0)
				{
					instance = free[free.Count - 1];
					free.RemoveAt(free.Count - 1);
				}
			}
			if (instance == null)
			{
				instance = Instantiate(prefab, parent).transform;
				instance.name = prefab.name;
			}
			else
			{
				instance.SetParent(parent);
			}
			_spawned[instance] = prefab;
			instance.gameObject.SetActive(true);
			return instance;
		}

		// A prefab of that name that this pool knows, or else a blank one made under that name.
		public Transform Spawn(string prefabName, Transform parent)
		{
			GameObject prefab;
			if (!_prefabs.TryGetValue(prefabName, out prefab) || prefab == null)
			{
				prefab = new GameObject(prefabName);
				prefab.SetActive(false);
				prefab.transform.SetParent(transform);
				_prefabs[prefabName] = prefab;
			}
			return Spawn(prefab, parent);
		}

		public void Despawn(Transform instance, float seconds = 0f, Transform parent = null)
		{
			if (seconds > 0f) StartCoroutine(DespawnAfter(instance, seconds, parent));
			else DoDespawn(instance, parent);
		}

		IEnumerator DespawnAfter(Transform instance, float seconds, Transform parent)
		{
			yield return new WaitForSeconds(seconds);
			DoDespawn(instance, parent);
		}

		void DoDespawn(Transform instance, Transform parent)
		{
			GameObject prefab;
			if (!_spawned.TryGetValue(instance, out prefab))
			{
				Debug.LogWarning("SpawnPool " + poolName + ": " + instance.name + " was not spawned by this pool or is already despawned");
				return;
			}
			_spawned.Remove(instance);
			instance.gameObject.SetActive(false);
			instance.SetParent(parent != null ? parent : transform);
			List<Transform> free;
			if (!_despawned.TryGetValue(prefab, out free)) _despawned[prefab] = free = new List<Transform>();
			free.Add(instance);
		}
	}

	// PoolManager.Pools: the pools by name. A pool that no scene object registered is made on first
	// use.
	public class SpawnPoolsDict
	{
		static readonly Dictionary<string, SpawnPool> _pools = new Dictionary<string, SpawnPool>();

		internal static void Add(SpawnPool pool)
		{
			_pools[pool.poolName] = pool;
		}

		public SpawnPool this[string key]
		{
			get
			{
				SpawnPool pool;
				if (!_pools.TryGetValue(key, out pool) || pool == null)
				{
					pool = new GameObject(key).AddComponent<SpawnPool>();
					_pools[key] = pool;
				}
				return pool;
			}
		}
	}
}
