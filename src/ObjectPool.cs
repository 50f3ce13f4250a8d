/*
 * Reuses inactive instances of one prefab and creates a new one only when every tracked instance
 * is active. Objects go back to the pool by being deactivated, as PooledObject.Destroy does.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

public class ObjectPool<T> where T : PooledObject {
	
	private T _prefab;
	private List<T> _pool = new List<T>();
	
	public ObjectPool(T prefab) {
		this._prefab = prefab;
	}
	
	public T Instantiate() {
		return Instantiate(_prefab.transform.position, _prefab.transform.rotation);
	}
	
	public T Instantiate(Vector3 p, Quaternion q) {		
		T retval = default(T);
		
		// Drops entries Unity has destroyed, because they compare equal to null and cannot be
		// reused.
		_pool.RemoveAll((T obj) => { return (obj==null); });
		
		foreach (T obj in _pool) {
			if (!obj.gameObject.activeSelf) {
				obj.transform.position = p;
				obj.transform.rotation = q;
				retval = obj;
				break;
			}
		}
		
		if (retval==default(T)) {
			retval = UnityEngine.Object.Instantiate(_prefab, p, q) as T;
			_pool.Add(retval);
		}
		 
		retval.ResetImmediate();
		// Activates the object before the coroutine starts, because Unity cannot start a coroutine
		// on an inactive object; Reset then runs after the frame ends.
		retval.gameObject.SetActive(true);
		retval.StartCoroutine(retval.DelayedReset());
		return retval;
	}
}
