/*
 * Makes an object bob along its own up axis and wobble slightly around its starting rotation, with
 * a random phase per instance.
 */
using System;
using UnityEngine;

public class Floater : MonoBehaviour {
	public float _floatHeight = 0.14f;
	public float _rotateMagnitude = 0.2f;

	private Vector3 _center;
	private Quaternion _orgrot;
	private float _timeOffset;

	void Start() {
		_center = transform.position;
		_orgrot = transform.rotation;
		// The int overload of Range excludes the maximum, so the phase offset is one of the whole
		// values 0 to 3.
		_timeOffset = UnityEngine.Random.Range(0, 4);
	}

	void Update() {
		transform.position = _center + _floatHeight * transform.up * Mathf.Sin(Time.time + _timeOffset);
		transform.rotation = _orgrot * Quaternion.Euler(
			_rotateMagnitude * Mathf.Cos(1.1f * Time.time + _timeOffset),
			_rotateMagnitude * Mathf.Cos(0.9f * (Time.time + _timeOffset)),
			_rotateMagnitude * Mathf.Cos(0.7f * Time.time + _timeOffset)
		);
	}
}
