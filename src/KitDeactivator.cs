/*
 * Runs a kit on an object: setting kit starts its countdown and turns on every child WaterCannon,
 * Pause and Play toggle spraying, Reload tops up a kit of the same type, and StopAndDestroy
 * detaches it, ejects it and removes it after four seconds.
 */
using UnityEngine;

public class KitDeactivator : MonoBehaviour {
    private KitDef _kit;
    private float _life;
	WaterCannon[] _gunScript;

    /// <summary>
    /// Must be set before life or isPaused are read, since both use the cannon array that only this
    /// setter fills.
    /// </summary>
    public KitDef kit {
        set {
            _kit = value;
            _life = value.initValue;
			_gunScript = GetComponentsInChildren<WaterCannon>();
			DebugOnly.Format("Guns = {0}", _gunScript.Length);
			setGunScriptsActive(true);
		}
    }

	void setGunScriptsActive(bool active) {
		foreach(WaterCannon gs in _gunScript) {
			gs.isSpraying = active;
		}
	}

	public float life {
        get {
			// With cannons present, life always reads as 1, so only kits without cannons run out
			// through the countdown.
			return _gunScript.Length == 0 ? _life : 1.0f;
        }
    }

	public bool isPaused {
		get {
			return _gunScript.Length == 0 ? false : !_gunScript[0].isSpraying;
		}
	}

    public void Update() {
        if (_life > 0) {
            _life -= Time.deltaTime;
        }
    }

	public void Play() {
		setGunScriptsActive(true);
	}

	public void StopAndDestroy() {
		setGunScriptsActive(false);
		gameObject.transform.parent = null;
		EjectRandomBounce bouncer = gameObject.AddComponent<EjectRandomBounce> ();
		bouncer.blinkFrequency = 8;
		Timeout timeout = gameObject.AddComponent<Timeout> ();
		timeout._time = 4;
	}

	public void Pause() {
		setGunScriptsActive(false);
	}

	public bool Reload(KitDef kit) {
		// Only a kit of the same type is accepted; filling kits send a water refill instead of
		// adding life, and false tells the caller nothing was reloaded.
		if (kit.typeOfKit == _kit.typeOfKit) {
			switch (_kit.typeOfKit) {
			case KitType.filling:
				Game.inst.sendWaterRefill ((int)kit.initValue);
				break;
			default:
				_life += kit.initValue;
				break;
			}
			return true;
		}
		return false;
	}
}
