/*
 * Node in a waypoint graph: OnValidate names it by group, type and time and checks for a trigger
 * collider, gizmos draw links and the collider shape colored by group, and NextRandom picks a
 * successor.
 */
using UnityEngine;

public class WayPoint : MonoBehaviour {
	public WayPointGroup _group;
	public WayPoint[] _next;
	public WayPointType _type;
	public float _time;
	public float _targetValidFor = 5;//How many seconds after the last vehicle passed this waypoint can it be a target .... this can be adjusted for levels!

	void OnDrawGizmosSelected() {
		OnDrawGizmos();
	}

	void OnValidate() {
		name = " WP:" + _group + " " + _type + "(" + _time + ")";
		// Only the first entry is checked for the no-next tag.
		if (_next == null || _next.Length == 0 || !_next[0]) {
			name += " (no next)";
		}
		if (!collider || !collider.isTrigger) {
			Debug.LogError("Waypoint "+ name +" has no trigger collider!");
		}

		gameObject.layer = LayerMask.NameToLayer("Triggers");
	}

	/// <summary>
	/// Each call adds one and keeps the deepest result, recursing on this instance; e.g. from 0
	/// with A→B→C and an empty array on C it gives 3, or 2 if C's array is null.
	/// </summary>
	int GetWPNumber(int start, WayPoint[] nexts) {
		if (nexts == null) {
			return start;
		}

		start+=1;
		int myInstanceID = this.GetInstanceID();

		foreach (WayPoint wp in nexts) {
			if (wp != null) {
				int wpInstanceID = wp.GetInstanceID();
				if (wpInstanceID != myInstanceID) {
					int deepestWp = GetWPNumber(start, wp._next);
					if (deepestWp > start) {
						start = deepestWp;
					}
				}
			}
		}

		return start;
	}
	
	void OnDrawGizmos() {
		switch (_group) {
		case WayPointGroup.Vehicle1:
		case WayPointGroup.Vehicle2:
		case WayPointGroup.Vehicle3:
			Gizmos.color = new Color(0.8f, 0.5f, 0.1f, 0.5f);
			break;
		case WayPointGroup.All:
			Gizmos.color = new Color(0.5f, 0.5f, 0.5f, 0.5f);
			break;
		default:
			Gizmos.color = new Color(0.1f, 0.8f, 0.5f, 0.3f);
			break;
		}

		foreach (WayPoint wp in _next) {
			if (wp) {
				Gizmos.DrawLine (gameObject.collider.bounds.center, wp.collider.bounds.center);
			}
		}

		// Box and sphere shapes are drawn in the collider's local space; other types fall back to
		// a world-space box of their bounds.
		Gizmos.matrix = gameObject.collider.transform.localToWorldMatrix;
		if (gameObject.collider.GetType() == typeof(BoxCollider)) {
			Gizmos.DrawCube(((BoxCollider)gameObject.collider).center, ((BoxCollider)gameObject.collider).size);
		}
		else if (gameObject.collider.GetType() == typeof(SphereCollider)) {
			Gizmos.DrawSphere(((SphereCollider)gameObject.collider).center, ((SphereCollider)gameObject.collider).radius);
		}
		else {
			Gizmos.matrix = Matrix4x4.identity;
			Gizmos.DrawCube(gameObject.collider.bounds.center, gameObject.collider.bounds.size);
		}
	}

	public WayPoint NextRandom() {
		if (_next.Length == 0) {
			return null;
		}

		float r = UnityEngine.Random.value * _next.Length;
		// The modulo covers Random.value being exactly 1, which would make r equal the length.
		int ri = ((int)r) % _next.Length;
		return _next[ri];
	}
}
