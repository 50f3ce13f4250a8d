/*
 * Gives each prefab its own ObjectPool, keyed by the prefab reference, so repeated requests for
 * one prefab recycle the same instances.
 */
using UnityEngine;
using System.Collections.Generic;

public class PrefabCache<T> where T : PooledObject {

	// cache generic prefab instantiations to avoid extra instances
	
	private Dictionary<T, ObjectPool<T>> _pools = new Dictionary<T, ObjectPool<T>>();
	
	public T Instantiate(T prefab) {
		ObjectPool<T> pool;
		if (!_pools.TryGetValue(prefab, out pool)) {
			pool = new ObjectPool<T>(prefab);
			_pools[prefab] = pool;
		}
		return pool.Instantiate();
	}
}
