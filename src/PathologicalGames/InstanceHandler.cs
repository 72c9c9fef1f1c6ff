/*
 * Routes object creation and destruction through optional delegates, falling back to Unity's
 * Instantiate and Destroy when none is set. Assigning InstantiateDelegates or DestroyDelegates
 * redirects every call made through this class, for example to a custom pool.
 */
using UnityEngine;
using System;

namespace PathologicalGames
{
    public static class InstanceHandler
	{
		public delegate GameObject InstantiateDelegate(GameObject prefab, Vector3 pos, Quaternion rot);

		public delegate void DestroyDelegate(GameObject instance);

		public static InstantiateDelegate   InstantiateDelegates;	// Set these to delegate to subscribe
		public static DestroyDelegate       DestroyDelegates;		// Set these to delegate to subscribe

		internal static GameObject InstantiatePrefab(GameObject prefab, Vector3 pos, Quaternion rot)
		{
			// If several handlers are combined, all of them run and the last one's GameObject is
			// returned.
			if (InstantiateDelegates != null)
				return InstantiateDelegates(prefab, pos, rot);
			else 
				return UnityEngine.Object.Instantiate(prefab, pos, rot);
		}

		internal static void DestroyInstance(GameObject instance)
		{
			if (DestroyDelegates != null)
				DestroyDelegates(instance);
			else 
			{
				UnityEngine.Object.Destroy(instance);
			}
		}
	}
}
