using UnityEngine;

public class DestroyWhenOOV : MonoBehaviour
{
	public float _xmax = 2.1474836e+09f;
	public float _time = 5.0f;
	public bool _pooled;

	private void Update()
	{
		if (_xmax < 2.1474836e+09f) {
			float left = _xmax + transform.position.x;
			if (left < Game.inst.worldNearLeft.x - 2) {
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
		if (_pooled) {	
			gameObject.SetActive(false);
		}
		else {
			Object.Destroy(gameObject);
		}
	}
}
