/*
 * Shows character models in a row along world x and slides this camera to the one last shown.
 * ShowPrefab replaces the models in one slot and selects that slot, and ClearPrefabs removes every
 * slot. The dictionary maps each slot index to the instances placed there.
 */
using UnityEngine;
using System.Collections.Generic;

public class TextureCam : MonoBehaviour {

	public float XSPC = 1.5f;
	private Dictionary<int, Transform[]> _characterPrefabs = new Dictionary<int, Transform[]>();
	private int _currentIndex = 0;
	
	void Start () {
	}
	
	// Update is called once per frame
	void Update () {
		float targetPosition = _currentIndex * XSPC;
		if (this.transform.position.x!=targetPosition) {
			// Moves by 8 times the remaining gap per second, so the camera eases in; a gap of 1.5
			// at 60 fps moves 0.2 this frame.
			this.transform.Translate(
				8f * (targetPosition - this.transform.position.x) * Time.deltaTime, 
				0, 
				0
			);
		}
	}
	
	public void ShowPrefab(Transform[] prefabs, int idx) {
		Transform[] oldprefabs;
		if (_characterPrefabs.TryGetValue(idx, out oldprefabs)) {
			foreach (Transform old in oldprefabs) {
				if (old) {
					Destroy(old.gameObject);
				}
			}
		}
		// Null prefabs are skipped, so the tail of this array stays null and the later loops test
		// each entry.
		Transform[] newprefabs = new Transform[prefabs.Length];
		int j = 0;
		foreach (Transform prefab in prefabs) {
			if (prefab) {
				newprefabs[j] = Instantiate(prefab) as Transform;
				newprefabs[j].rotation = Quaternion.Euler(0, 180, 0);
				// Slot 2 with XSPC 1.5 sits at x 3, half a unit below the camera and five units
				// past it in world z.
				newprefabs[j].position = new Vector3(idx * XSPC, this.transform.position.y - .5f, this.transform.position.z + 5);
				j++;
			}
		}
		_characterPrefabs[idx] = newprefabs;
		this._currentIndex = idx;
	}
	
	public void ClearPrefabs() {
		foreach (Transform[] objs in _characterPrefabs.Values) {
			foreach (Transform obj in objs) {
				if (obj) {
					GameObject.Destroy(obj.gameObject);
				}
			}
		}
		_characterPrefabs.Clear();
	}
}
