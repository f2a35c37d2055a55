// Stands in for PoolManager's SpawnPoolsDict: the spawn pools, by name.
using System.Collections.Generic;
using UnityEngine;

namespace PathologicalGames {
	public class SpawnPoolsDict {
		readonly Dictionary<string, SpawnPool> pools = new Dictionary<string, SpawnPool>();

		// Each pool lives on its own GameObject; a name whose pool is gone (an old world) gets a new one.
		public SpawnPool Create(string poolName) {
			SpawnPool pool;
			if (pools.TryGetValue(poolName, out pool) && pool != null) {
				return pool;
			}
			pool = new GameObject(poolName + "Pool").AddComponent<SpawnPool>();
			pools[poolName] = pool;
			return pool;
		}

		public SpawnPool this[string poolName] {
			get { return pools[poolName]; }
		}
	}
}
