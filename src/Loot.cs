/*
 * Pooled pickup that grants its configured rewards once when Pickup is called, then hides its
 * mesh, plays the pickup effect and destroys itself once the effect stops. Reset removes crowns
 * that were already collected and coins when the boss has none left.
 */
using UnityEngine;

public class Loot : PooledObject {
	public string _kitId;
	public string _modifierId;
	public int _health;
	public int _keys;
	public int _balloons;
	public int _waterRefill;
	public int _credits;
	public int _points = 10;
	public int _crownIndex = -1;
	public bool _allowDropPickup;
	public string _timeLootId;
	public AudioClip _pickupSound;

	//PS
	private ParticleSystem _psysPickup;

	//Mesh renderer
	private MeshRenderer _renderer;

	//Picked
	private bool _picked;

	public string timeLootId {
		get { 
			// Null and empty both map to null, so callers only need a null check.
			return _timeLootId != null && _timeLootId.Length > 0 ? _timeLootId : null;
		}
	}

	// Use this for initialization
	public void Start () {
		_psysPickup = GetComponent<ParticleSystem>();
		_renderer = GetComponentInChildren<MeshRenderer>();
	}

	public override void ResetImmediate() {
		_picked = false;
	}

	public override void Reset() {
		//Coins crowns: never spawn more
		if (Game.inst.currentBoss != null) {

			if (_crownIndex >= 0 && Game.inst.currentBoss.HasPickedCrown(_crownIndex)) {
				Destroy(gameObject);
				return;
			}

			if (_credits > 0 && Game.inst.currentBoss.coinsAvailable <= 0) {
				Destroy(gameObject);
				return;
			}

			// Visuals are restored only while a current boss exists.
			if (_renderer) {
				_renderer.enabled = true;
			}
			if (_psysPickup) {
				_psysPickup.Clear();
			}
		}
	}

	public void Destroy(GameObject go) {
		base.Destroy(go);
		// Credits are added after the pooled destroy, so the spawned-coin total grows both for
		// coins removed by Reset and for picked coins.
		Game.inst.totalSpawnedCoins += _credits;
	}
	
	// Update is called once per frame
	public void Update () {
		if (_picked) {
			if (_psysPickup == null || _psysPickup.isStopped) {
				Destroy(gameObject);
			}
		}
	}

	public void Pickup() {
		// _picked stops repeat grants and stays set until ResetImmediate clears it.
		if (!_picked) {
			_picked = true;

			if(_points > 0)
				Game.inst.sendScore(ScoreType.Pickup, _points, transform.position);

			if(_credits > 0)
				Game.inst.sendCredits(_credits);

			if(_health > 0)
				Game.inst.sendHealthBonus(_health);

			if(_keys > 0)
				Game.inst.sendKeysPickup(_keys);

			if(_balloons > 0)
				Game.inst.sendBalloonsPickup(_balloons);

			if(_waterRefill > 0)
				Game.inst.sendWaterRefill(_waterRefill);

			if(_kitId.Length > 0) {
				KitDef kit = Game.inst.GetKit(_kitId);
				// An existing kit of the same type is reloaded first and a new one is activated
				// only if that fails; if both fail, Pickup returns early, skipping the modifier,
				// time loot, crown, detach and effect steps while _picked stays true.
				if (!Game.inst.ReloadKit(kit) && !Game.inst.ActivateKit(_kitId, false)) {
					return;
				}
				Game.inst.analytics.NewEvent("kit_activated:pickup:" + _kitId, 0);
			}

			if(_modifierId.Length > 0) {
				Game.inst.ActivateModifier(_modifierId, false, null, ModifierPlacement.HEAD);
				Game.inst.analytics.NewEvent("mod_activated:pickup:" + _modifierId, 0);
			}

			if(timeLootId != null) {
				Game.inst.currentBoss.BumpTimeLootCount(Game.inst.today, Game.inst.GetTimeLoot(timeLootId));
			}

			if(_crownIndex >= 0) {
				Game.inst.sendCrownPicked(_crownIndex);
			}

			transform.parent = null;
			_renderer.enabled = false;

			if (_psysPickup) {
				_psysPickup.Play();	
			}
		}
	}
}
