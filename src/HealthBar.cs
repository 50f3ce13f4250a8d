/*
 * Shows a health bar for the parent Enemy only while it is damaged but not dead, scaling the bar's
 * width by remaining health and coloring it from a threshold table.
 */
using UnityEngine;
using UnityEngine.UI;

[System.Serializable]
public class HealthBarColoring {
	public float limit;
	public Color color;
}

public class HealthBar : MonoBehaviour {
	public Image _imgBar;
	public Image _imgBack;
	public HealthBarColoring[] _colors;
	public float _maxWidth = 70;

	private Enemy _enemy;
	private Quaternion _faceForward;

	void Start () {
		_enemy = GetComponentInParent<Enemy>();
		_faceForward = Quaternion.Euler(0, 90, 0);
	}
	
	void Update () {
		// Rotation is set to a fixed world orientation every frame, so the bar doesn't turn with
		// the enemy.
		transform.rotation = _faceForward;

		if (_enemy && _imgBar && _imgBack) {
			if (_enemy.hits > 0 && _enemy.hits < _enemy._hp) {
				float healthBarValue = 1 - _enemy.hits / _enemy._hp;
				if (healthBarValue < 0) {
					healthBarValue = 0;
				}
				_imgBack.enabled = true;
				_imgBar.enabled = true;
				_imgBar.rectTransform.SetSizeWithCurrentAnchors(RectTransform.Axis.Horizontal, _maxWidth*healthBarValue);

				// Entries are checked in array order and the first whose limit exceeds the value
				// wins, so with ascending limits the lowest matching band is used; if none match,
				// the previous color stays.
				for (int i = 0; i < _colors.Length; i++) {
					if (healthBarValue < _colors[i].limit) {
						_imgBar.color = _colors[i].color;
						break;
					}
				}
			}
			else {
				_imgBack.enabled = false;
				_imgBar.enabled = false;
			}
		}
	}
}
