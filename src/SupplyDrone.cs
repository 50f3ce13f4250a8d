/*
 * Drone that carries a Loot item: Start builds the supplies on the attachment point and plays the
 * animation, FixedUpdate steers the parent toward a spawn point, OnDrop releases the supplies, and
 * OnDone sends a zero balloon pickup and destroys the drone.
 */
using UnityEngine;

public class SupplyDrone : MonoBehaviour {
	public Transform _suppliesAttachmentPt;
	public Loot _lootPrefab;

	public SupplyType _supplyType;
	public float _sidewaysSpeed = 2.0f;
	public float _heightSpeed = 2.0f;
	public float _agility = 1.0f;
	public LayerMask _avoidLayers;

	private float _agilityTimer;
	private Loot _currentSupplies;
	private int _amount;
	private Vector3 _target;

	public int amount {
		set {
			// Must be set before Start, which copies it into the supplies for balloon drops.
			_amount = value;
		}
	}

	void Start () {
		Loot supplies = (Loot)Instantiate(_lootPrefab);
		switch (_supplyType) {
		case SupplyType.Balloons:
			supplies._balloons = _amount;
			break;
		}

		supplies.transform.parent = _suppliesAttachmentPt;
		supplies.transform.localPosition = Vector3.zero;
		_currentSupplies = supplies;

		Animation anim = GetComponent<Animation>(); 
		anim.Play();

		_target = Game.inst.player.transform.position;
	}

	public void FixedUpdate () {
		_agilityTimer -= Time.fixedDeltaTime;
		// The target is re-picked every _agility seconds; the timer starts at zero, so the first
		// physics step picks one.
		if (_agilityTimer <= 0) {
			_agilityTimer = _agility;
			_target = FindClosestSpawnPoint();
		}

		// Each step closes a fraction of the gap on y and z only, so movement slows as the target
		// nears; e.g. speed 2 at a 0.02 step moves 4% of the gap.
		transform.parent.position +=
			new Vector3(
				0,
				(_target.y - transform.parent.position.y) * _heightSpeed * Time.fixedDeltaTime,
				(_target.z - transform.parent.position.z) * _sidewaysSpeed * Time.fixedDeltaTime
			);
	}

	Vector3 FindClosestSpawnPoint() {
		var spawnPoints = GameObject.FindGameObjectsWithTag("Respawn");

		float closestSqrDist = float.MaxValue;
		GameObject bestSpawnPoint = null;
		foreach (var spawnPoint in spawnPoints) {
			//Check if spawn point is in front of drone
			if (spawnPoint.transform.position.x > transform.position.x) {
				var dist = (spawnPoint.transform.position - Game.inst.player.transform.position).sqrMagnitude;
				if (dist < closestSqrDist) {
					closestSqrDist = dist;
					bestSpawnPoint = spawnPoint;
				}
			}
		}
		if (bestSpawnPoint != null) {
			return bestSpawnPoint.transform.position;
		}
		return transform.position;
	}

	public void OnDrop () {
		if (_currentSupplies) {
			//Detach stuff
			_currentSupplies.transform.parent = null;
			DestroyWhenOOV destroyScript = _currentSupplies.gameObject.AddComponent<DestroyWhenOOV>();
			destroyScript._xmax = 2.0f;
			destroyScript._pooled = false;
			_currentSupplies = null;
		}
	}

	public void OnDone() {
		Game.inst.sendBalloonsPickup(0);
		Destroy(gameObject);
	}
}
