/*
 * Loses life on drop hits (1 each) or water balloon hits (their damage) from the chosen layers,
 * gets lighter as life falls, and plays its particle effect once life drops below zero.
 */
using UnityEngine;

public class WaterDestructible : MonoBehaviour {
	public float _life = 10;
	public LayerMask _hitLayers;

	private float _massPerLife;

	// Use this for initialization
	void Start () {
		_massPerLife = rigidbody.mass / _life;
	}

	void OnCollisionEnter(Collision other) {
		OnTriggerEnter(other.collider);
	}

	void OnTriggerEnter(Collider other) {
		if (_life < 0 || ((1 << other.gameObject.layer) & (int)_hitLayers) == 0) {
			return;
		}
	
		float dmg = 0;
		var drop = other.gameObject.GetComponent<Drop>();
		if (drop) {
			dmg = 1;
		}
		else {
			var bloon = other.gameObject.GetComponent<WaterBalloon>();
			if (bloon) {
				dmg = bloon.damage;
			}
		}
		_life -= dmg;

		// E.g. mass 5 with life 10 gives 0.5 per life, so at life 4 the mass is 0.1+2=2.1.
		rigidbody.mass = 0.1f + _massPerLife * _life;

		if (_life < 0) {
			var sprayFx = GetComponent<ParticleSystem>();
			if (sprayFx) {
				sprayFx.Stop();
				sprayFx.Play();
			}
		}
	}
}
