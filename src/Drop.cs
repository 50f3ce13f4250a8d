/*
 * Water drop fired from a WaterCannon. Activate resets it and sets its expiry, Shoot turns on
 * physics and applies the force, and Update removes it after its lifetime or once it falls below y
 * = -0.1. Drops that touch a non-drop surface long enough become kinematic puddles, and drops pick
 * up loot that allows it.
 */
using UnityEngine;

public class Drop : PooledObject
{
	public float _lifeTime = 1.0f;

	private bool _isPuddle;
    private float _timeToDie;
    private WaterCannon _shooter;
	private float _collisionTime;

	public WaterCannon shooter { get { return _shooter; } set { _shooter = value; } }
	public float timeToDie { get {return _timeToDie;} set { _timeToDie = value; } }

	public bool isPuddle {
		get { return _isPuddle; }
		// Any assignment freezes the rigidbody, even false.
		set {
			TurnOffRigidBody();
			_isPuddle = value;
		}
	}


	void OnTriggerEnter(Collider col)
	{
		Loot l = col.GetComponent<Loot>();
		if (l && l._allowDropPickup) {
			l.Pickup();
		}
	}

	public static PrefabCache<Drop> cache = new PrefabCache<Drop>();

	void OnCollisionStay(Collision col)
	{
		// Time adds up only against non-drop surfaces, so piled drops don't become puddles. With
		// 0.02 s steps it takes about five steps before the next contact makes a puddle.
		if (_collisionTime < 0.1f) {
			if (!col.gameObject.GetComponent<Drop>()) {
				_collisionTime += Time.fixedDeltaTime;
			}
		}
		else {
			isPuddle = true;
		}
	}
	void OnCollisionEnter(Collision col)
	{
		if (!rigidbody.isKinematic) {
			// Pushes against the velocity, five times its magnitude.
			rigidbody.AddForce(-1 * 5 * rigidbody.velocity);
		}
	}

	public void Update()
    {
		if (gameObject.activeSelf) {
	        if (Time.time > _timeToDie || transform.position.y < -0.1f) {
	            Deactivate();
	        }
		}
		else {
			transform.position = _shooter.transform.position;
		}
    }

	void TurnOffRigidBody()
	{
		if (!rigidbody.isKinematic) {
			rigidbody.velocity = Vector3.zero;
			rigidbody.angularVelocity = Vector3.zero;
			rigidbody.inertiaTensorRotation = Quaternion.identity;
			rigidbody.inertiaTensor = new Vector3(1, 1, 1);
			rigidbody.isKinematic = true;
		}
	}


    public void Deactivate()
    {
		TurnOffRigidBody();

		Destroy(gameObject);
		collider.enabled = false;
    }

    public void Shoot(Vector3 power)
    {
		collider.enabled = true;
        rigidbody.isKinematic = false;
        gameObject.SetActive(true);
        rigidbody.AddForce(power);
    }

    public void Activate(WaterCannon shooter)
    {
        Deactivate();

        _shooter = shooter;
        _isPuddle = false;
		_collisionTime = 0;
		transform.position = _shooter.transform.position;

        // Expiry counts from activation and is checked in Update.
        _timeToDie = Time.time + _lifeTime;
    }
}
