/*
 * Fires Drop objects forward at a fixed interval while spraying, storing them in a ring buffer
 * that a WaterBlob on a separate water object turns into a mesh every frame; isSpraying also
 * starts and stops the particle effect.
 */
using UnityEngine;

public class WaterCannon : MonoBehaviour {
	public Drop _drop;
	public float _delay = 1;
	public float _power = 500;

	private float _time;
	private bool _isSpraying;
	public bool _autoStart;
	public float _dropDamage;

	private int _currentDropIdx;
	private Drop[] _dropPool;
	GameObject _water;
	WaterBlob _blob;
	bool _destroyWhenDone;
	GameObject _destroyParent;

	private ParticleSystem _sprayFx;

	// Use this for initialization
	void Start () {
	}

	void OnDestroy() {
		DebugOnly.Log("Destroying water");
		Destroy(_water);
	}

	void OnDisable() {
		if (_water) {
			_water.SetActive(false);
		}
	}

	void OnEnable() {
		if (_dropPool == null) {
			// Sized to about the number of drops alive at once: e.g. _delay 0.25 with a lifetime
			// of 2 gives round(4×2)=8 slots, and never fewer than 1.
			int poolSize = Mathf.Max (1, (int)Mathf.Round ((1/_delay) * _drop._lifeTime));
			_dropPool = new Drop[poolSize];
			_water = new GameObject ();
			_water.name = transform.parent.name + ".Water";
			_blob = _water.AddComponent<WaterBlob> ();
			_sprayFx = gameObject.GetComponent<ParticleSystem> ();
		}
		isSpraying = _autoStart;
		_water.SetActive (true);
		_time = 0;
	}
	
	// Update is called once per frame
	void Update () {
		_time -= Time.deltaTime;
		if (_time < 0) {
			_time = _delay;

			if (_isSpraying) {
				var drop = Drop.cache.Instantiate(_drop);
				_dropPool[_currentDropIdx] = drop;
				drop.Activate(this);
				drop.Shoot(_power*transform.forward);
				_currentDropIdx++;
				if (_currentDropIdx >= _dropPool.Length) {
					_currentDropIdx = 0;
				}
			}
		}
		// The mesh is rebuilt every frame, even while not spraying, from the pool and the next
		// slot to be overwritten.
		_blob.GenerateMesh (this, _dropPool, _currentDropIdx);
	}

	public bool isSpraying {
		get {
			return _isSpraying;
		}
		set {
			_isSpraying = value;
			if (_sprayFx) {
				if (value) {
					_sprayFx.Play();
				} else {
					_sprayFx.Stop();
				}
			}
		}
	}
}
