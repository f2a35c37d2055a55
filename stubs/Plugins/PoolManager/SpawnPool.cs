// Stands in for PoolManager's SpawnPool: spawns prefab instances, reusing despawned ones.
using System.Collections.Generic;
using UnityEngine;

namespace PathologicalGames {
	public class SpawnPool : MonoBehaviour {
		readonly Dictionary<Transform, Transform> prefabOf = new Dictionary<Transform, Transform>();
		readonly Dictionary<Transform, List<Transform>> despawned = new Dictionary<Transform, List<Transform>>();

		// Reuses a despawned instance of the prefab, or makes a new one under the pool.
		public Transform Spawn(Transform prefab) {
			List<Transform> free;
			if (!despawned.TryGetValue(prefab, out free)) {
				despawned[prefab] = free = new List<Transform>();
			}
			// An instance moved under another object may have been destroyed with it.
			free.RemoveAll(t => t == null);
			if (free.Count == 0) {
				Transform instance = Instantiate(prefab, transform);
				prefabOf[instance] = prefab;
				return instance;
			}
			Transform reused = free[free.Count - 1];
			free.RemoveAt(free.Count - 1);
			PoolManagerUtils.SetActive(reused.gameObject, true);
			return reused;
		}

		// Deactivates the instance and keeps it under the pool for the next Spawn.
		public void Despawn(Transform instance) {
			PoolManagerUtils.SetActive(instance.gameObject, false);
			instance.SetParent(transform);
			List<Transform> free = despawned[prefabOf[instance]];
			if (!free.Contains(instance)) {
				free.Add(instance);
			}
		}
	}
}
