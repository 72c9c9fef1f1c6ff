using System.Collections.Generic;
using UnityEngine;

namespace PathologicalGames
{
	public static class PoolManager
	{
		/// <summary>
		/// Search by pool key (name) for the SpawnPool created at design or runtime.
		/// </summary>
		/// <value>Dictionary of all <c>SpawnPool</c> by their <see cref="SpawnPool.poolName"/></value>
		public static readonly SpawnPoolsDict   Pools = new SpawnPoolsDict();
	}
}
