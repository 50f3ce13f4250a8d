using UnityEngine;
using System.Collections;
using System;

/// <summary>
/// Base class for pooled objects. ObjectPool calls ResetImmediate on reuse and Reset after the
/// frame ends, and calling Destroy on the object's own GameObject parks it inactive instead of
/// destroying it.
/// </summary>
public class PooledObject : MonoBehaviour {
	
	/// <summary>
	/// A single parent object, created on the first park and shared by every pooled object.
	/// </summary>
	private static GameObject _poolRoot;
	
	// computed - cached
	private Component[] _particleSystems;

	public virtual void Reset() {
	}
	
	public virtual void ResetImmediate() {
	}
	
	public IEnumerator DelayedReset() {
		yield return new WaitForEndOfFrame(); // gotta wait one a few frames, else transform sets don't take properly
		Reset();
	}

	public void Destroy(GameObject go) { // NOT recursive
		// Deactivating here is what makes ObjectPool treat the object as free, while any other
		// GameObject is destroyed for real.
		if (go==this.gameObject) { // going down!
			if (_poolRoot==null) {
				_poolRoot = new GameObject();
				_poolRoot.name = "Pool";
			}
			this.transform.parent = _poolRoot.transform;
			this.gameObject.SetActive(false);
		} else {
			UnityEngine.Object.Destroy(go);
		}
	}

	protected void ResetParticleSystems() {
		
		// Looks the particle systems up once only, so children added later are not picked up.
		_particleSystems = CacheChildComponents<ParticleSystem>(_particleSystems);
		
		foreach (ParticleSystem particles in _particleSystems) {
			// Restarts only effects that play on awake, clearing their leftover particles first.
			if (particles.playOnAwake) {
				particles.Clear();				
				particles.Play();
			}
		}
	}
	
	private Component[] CacheChildComponents<T>(Component[] oldlist) where T : UnityEngine.Component {
		if (oldlist==null) {
			oldlist = GetComponentsInChildren<T>();
			if (oldlist==null) {
				oldlist = new Component[0];
			}
		}
		return oldlist;
	}
}
