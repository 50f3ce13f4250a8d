/*
 * Moves an object through its local-space points in a loop, snapping to each point once within
 * 0.01 units.
 */
using UnityEngine;

public class Mover : MonoBehaviour {
	public float speed;
	public Vector3[] points;
	private int idx = 0;
	
	// Update is called once per frame
	void Update () {
		if (points != null && points.Length > 0) {
			Vector3 delta = (points[idx] - transform.localPosition);
			float mag = delta.magnitude;
			if (mag > 0.01f) {
				delta /= mag; //Normalize the vector
				// Below speed the step is the remaining distance times deltaTime, so movement
				// slows near each point.
				if (mag > speed) {
					mag = speed;
				}
				mag *= Time.deltaTime;
				transform.localPosition += mag*delta;
			}
			else {
				transform.localPosition = points[idx];
				idx++;
				if (idx >= points.Length) {
					idx = 0;
				}
			}
		}
	}
}
