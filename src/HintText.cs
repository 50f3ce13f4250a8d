/*
 * Shows a localized hint for an Enemy: it bounces in once the player is within 16 units on x,
 * switches to a well-done message and floats up when the enemy's hits reach its hp, and starts
 * over if the enemy becomes alive again.
 */
using UnityEngine;
using System.Collections;
using TMPro;

public class HintText : MonoBehaviour {
	public string _textId;

	private Enemy _enemy;
	private TextMeshPro _tmpro;
	private bool _dead = false;

	void Start() {
		_tmpro = GetComponent<TextMeshPro>();
		// Expects the Enemy on the grandparent transform.
		_enemy = transform.parent.parent.GetComponent<Enemy>();
		Reset();
	}

	public void Reset() {
		_dead = false;
		_tmpro.text = string.Empty;
		_tmpro.transform.localScale = new Vector3(0.5f, 0.5f, 0.5f);
		_tmpro.transform.localPosition = Vector3.zero;

		StartCoroutine( Appear() );
	}
	
	// Update is called once per frame
	void Update () {
		// _dead makes Disappear start only once per death; a later frame with the enemy alive
		// again calls Reset, which clears the text and reruns Appear.
		if (_enemy && _enemy.hits >= _enemy._hp) {
			if (!_dead) {
				StartCoroutine( Disappear() );
			}
			_dead = true;
		}
		else if (_dead) {
			Reset();
		}
	}

	IEnumerator Appear() {
		while (true) {
			if (transform.position.x - Game.inst.player.transform.position.x <= 16) {
				break;
			}
			yield return new WaitForEndOfFrame();
		}

		_tmpro.text = Localization.Format(_textId);

		var endTime = 1f;
		for (float t = 0; t < endTime; t += Time.deltaTime) {
			var scale = iTween.easeOutBounce( 0.5f, 1.0f, t);
			_tmpro.transform.localScale = new Vector3(scale, scale, scale);
			yield return new WaitForEndOfFrame();
		}
	}

	IEnumerator Disappear() {
		_tmpro.text = Localization.Format("HINT.WellDone");

		var endTime = 1f;
		for (float t = 0; t < endTime; t += Time.deltaTime) {
			var scale = iTween.easeOutBounce(1.0f, 0.5f, t);
			_tmpro.transform.localScale = new Vector3(scale, scale, scale);
			yield return new WaitForEndOfFrame();
		}

		endTime = 1f;
		for (float t = 0; t < endTime; t += Time.deltaTime) {
			var yPos = iTween.easeOutExpo(0, 5.0f, t);
			_tmpro.transform.localPosition = new Vector3(0, yPos, 0);
			yield return new WaitForEndOfFrame();
		}
	}
}
