/*
 * Removes its object after it scrolls past the near-left world edge when _xmax is set, otherwise
 * after _time seconds.
 */
using UnityEngine;

public class DestroyWhenOOV : MonoBehaviour
{
	public float _xmax = int.MaxValue;
	public float _time = 5.0f;
	public bool _pooled;

	private void Update()
	{
		if (_xmax < int.MaxValue) {
			float rightEdge = _xmax + transform.position.x;
			// The object must clear the edge by two units.
			if (rightEdge < Game.inst.worldNearLeft.x - 2) {
				DestroyOrInactivate();
			}
		}
		else {
			_time -= Time.deltaTime;
			if (_time < 0) {
				DestroyOrInactivate();
			}
		}
	}

	void DestroyOrInactivate()
	{
		// Pooled objects are only deactivated.
		if (_pooled) {	
			gameObject.SetActive(false);
		}
		else {
			Object.Destroy(gameObject);
		}
	}
}
