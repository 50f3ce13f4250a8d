/*
 * Pooled score popup that, after its start delay, scales up with an elastic ease, then flies to
 * beside the player and destroys itself; while sticky it keeps its offset from the camera on x and
 * z.
 */
using UnityEngine;

public class ScoreDigit : PooledObject {
	private float _startDelay;
	private bool _sticky;
	private Vector3 _camDelta;

	public float startDelay {
		set { _startDelay = value; }
	}

	public bool sticky {
		set { _sticky = value; }
	}

	public Vector3 startPos {
		set { 
			// Only the camera's x and z go into the offset, so the digit keeps its own height
			// while following camera pans.
			_camDelta = value - new Vector3(Camera.main.transform.position.x, 0, Camera.main.transform.position.z);
			transform.position = value;
		}
	}

	void Start () {
	}
	
	public override void Reset() {
	}

	void Update () {
		// A delay that starts below zero never starts the tween, since the countdown only runs
		// from zero or above.
		if (_startDelay >= 0f) {
			_startDelay -= Time.deltaTime;
			if (_startDelay < 0f) {
				iTween.ScaleTo(gameObject, iTween.Hash("scale", new Vector3(0.6f, 0.6f, 0.6f), "easetype", iTween.EaseType.easeOutElastic, "time", 0.5f, "oncomplete", "OnScaleComplete"));
			}
		}

		if (_sticky) {
			transform.position = _camDelta + new Vector3(Camera.main.transform.position.x, 0, Camera.main.transform.position.z);
		}
	}

	void OnScaleComplete() {
		_sticky = false;

		var playerPos = Game.inst.player.transform.position;

		iTween.MoveTo(gameObject, iTween.Hash("position", new Vector3(playerPos.x + 3, 0, playerPos.z), "easetype", iTween.EaseType.easeInExpo, "time", 0.5f, "oncomplete", "OnMoveComplete"));
	}

	void OnMoveComplete() {
		Destroy(gameObject);
	}
}
