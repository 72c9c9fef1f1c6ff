/*
 * Reuses world objects through one named PathologicalGames pool: Init looks the pool up, Spawn
 * takes an instance and resets its local transform, and Despawn returns it. Init must run first,
 * since every other method uses the pool it stores.
 */
using PathologicalGames;
using UnityEngine;
using QUARENEX.Views;

namespace QUARENEX.Managers
{
    public class WorldPoolManager : MonoBehaviour
    {
        public delegate void Callback();

        /// <summary>
        /// Null until Init runs.
        /// </summary>
        private SpawnPool _spawnPool;

        public const string PlayerViewPrefab = "PlayerView";

        public void Init()
        {
            _spawnPool = PoolManager.Pools["SpawnPool (World)"];
        }

        private GameObject Spawn(string prefabName, Transform parent = null)
        {
            var instance = _spawnPool.Spawn(prefabName, parent).gameObject;
            // A reused instance keeps its last transform, so position, rotation and scale are all
            // reset relative to the new parent.
            instance.transform.localPosition = Vector3.zero;
            instance.transform.localRotation = Quaternion.identity;
            instance.transform.localScale = Vector3.one;

            return instance;
        }

        private GameObject Spawn(GameObject prefab, Transform parent = null)
        {
            var instance = _spawnPool.Spawn(prefab, parent).gameObject;
            instance.transform.localPosition = Vector3.zero;
            instance.transform.localRotation = Quaternion.identity;
            instance.transform.localScale = Vector3.one;

            return instance;
        }

        public void Despawn(GameObject objectInstance, float delay = 0f)
        {
            _spawnPool.Despawn(objectInstance.transform, delay, _spawnPool.transform);
        }

        public PlayerView SpawnPlayerView(Transform parent)
        {
            var instance = Spawn(PlayerViewPrefab, parent);

            // Returns null if the spawned object has no PlayerView component.
            return instance.GetComponent<PlayerView>();
        }
    }
}
