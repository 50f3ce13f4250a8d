/*
 * Pooled projectile that spawns an Explosion carrying its damage at the first solid hit, ignoring
 * its owner, triggers and drops, and scores an air splash when a player balloon hits another
 * owner's balloon.
 */
using UnityEngine;

public class WaterBalloon : PooledObject {
	public Explosion _explosion;
	public static PrefabCache<WaterBalloon> cache = new PrefabCache<WaterBalloon>();
	private bool _jumpShot;
	private GameObject _owner;
	private float _damage = 10;

	public GameObject owner {
		set {
			_owner = value;
		}
	}

	public bool jumpShot {
		get {
			return _jumpShot;
		}
		set {
			_jumpShot = value;
		}
	}

	public float damage {
		get {
			return _damage;
		}
		set {
			_damage = value;
		}
	}

	public override void Reset ()
	{
	}

	void OnCollisionEnter(Collision collision) {
		if (collision.gameObject == _owner || collision.collider.isTrigger)
			return;

		//Drop
		var drop = collision.gameObject.GetComponent<Drop>();
		if (drop) {
			return;
		}

		var bloon = collision.gameObject.GetComponent<WaterBalloon>();
		if (bloon) {
			if (bloon._owner != _owner && _owner == Game.inst.player.gameObject) {
				Game.inst.sendScore(ScoreType.AirSplash, 1, transform.position);
			}
		}

		Explosion expl = Explosion.cache.Instantiate(_explosion);
		expl.damage = _damage;
		expl.jumpShot = _jumpShot;
		// A balloon with no owner set is not counted as the player's.
		expl.playerBloon = _owner == Game.inst.player.gameObject;
		expl.transform.position = transform.position;

		Destroy(gameObject);
	}

	void FixedUpdate() {
		// Balloons below y -1 or above 100 are removed without exploding.
		if (transform.position.y < -1 || transform.position.y > 100) {
			Destroy(gameObject);
		}
	}
}
