/*
 * Destroys its game object once _time seconds have run out.
 */
using UnityEngine;

public class Timeout : MonoBehaviour {
	public float _time = 2;

	void Update () {
		_time -= Time.deltaTime;
		if (_time < 0) {
			Destroy(gameObject);
		}
	}
}
