/*
 * A list of prefabs, each with a chance in percent. GetSpawnChance walks the list with a roll the
 * way SpawnBlock does: the first prefab whose chance covers what is left of the roll is picked, and
 * when none is, what is left carries over to the next roll. spawn takes a picked prefab from a pool
 * and drops it a random distance ahead of a transform.
 */
using UnityEngine;

[System.Serializable]
public class SpawnSet {
	static PrefabCache<PooledObject> _cache = new PrefabCache<PooledObject>();

	public SpawnChance[] spawns;

	public static float randomSpawnChance { get { return Random.Range(0, 100); } }

	public SpawnChance GetSpawnChance(float roll, out float remaining) {
		remaining = roll;
		foreach (SpawnChance spawn in spawns) {
			if (remaining <= spawn.chance) {
				return spawn;
			}
			remaining -= spawn.chance;
		}
		return null;
	}

	public Transform spawn(Transform at, Transform parent, float minAhead, float maxAhead, SpawnChance which) {
		Transform t = _cache.Instantiate(which.prefab.GetComponent<PooledObject>()).transform;
		t.position = at.position + new Vector3(Random.Range(minAhead, maxAhead), 0, 0);
		t.parent = parent;
		return t;
	}
}
