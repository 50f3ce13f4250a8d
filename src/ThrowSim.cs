using UnityEngine;
using System.Collections.Generic;

public class ThrowSim : MonoBehaviour {
	public Transform target;
	public float _radius = 6;
	public GameObject bullet;
	public float _speed;
	public Vector3 _velocity;

	private GameObject _bullet;
	private float _angle;
	private List<GameObject> _dots = new List<GameObject>();

	public float _calculatedT;
	public float _actualT;

	void Start() {
	}
	
	void Update() {
		//Reverted to distance based, since it's reversible
		Vector3 targetPos = target.position;
		Vector3 shooterPos = transform.position;
		Vector3 delta = targetPos - shooterPos;
		float deltaDist = delta.magnitude;
		if (deltaDist < 1) {
			return;
		}
		delta.y = deltaDist * 2;//How much upwards drag do we need?

		Vector3 g = new Vector3(0, -9.81f * 0.5f, 0);//The acceleration of the bullets
		Vector3 v = target.right * _speed;

		//Now, to s = ut + 1/2at^2 where d = dir, u = velocity of target, a = acceleration up
		//We have the distance to the target (deltaDist) and we need to find t..
		//Substitute t for an s where s=deltaDist and a=x, b=y and c=z and write as quadratic equation (ax^2 -bx + c = 0) gives this:
		float t;
		float a = g.y;
		float b = delta.y;
		float c = shooterPos.y - targetPos.y;
		float radRoot = Mathf.Sqrt(b*b -4*a*c);
		float t0 = (-b + radRoot) / (2*a);
		float t1 = (-b - radRoot) / (2*a);
		if (t0 > t1) {
			t = t0;
		}
		else {
			t = t1;
		}
		delta.z = (targetPos.z + v.z * t - shooterPos.z) / t;
		delta.x = (targetPos.x + v.x * t - shooterPos.x) / t;
		_calculatedT = t;

		if (Input.GetKeyDown(KeyCode.W)) {
			if (_bullet) {
				Destroy(_bullet);
			}
			_bullet = (GameObject)Instantiate(bullet);
			_bullet.transform.position = transform.position + transform.up;
			_bullet.rigidbody.velocity = delta;
			_actualT = 0;
		}

		if (_bullet) {
			if (_bullet.transform.position.y <= 0) {
				_bullet = null;
			}
			_actualT += Time.deltaTime;
		}

		//Full time of flight
		float dt = t / 15;
		t = 0;

		//15 marker dots to show projectile
		if (_dots.Count == 0) {
			for (int i = 0; i < 15; i++) {
				_dots.Add( (GameObject)Instantiate(bullet) );
			}
		}

		for (int i = 0; i < 15; i++) {
			var dot = _dots[i]; 
			dot.transform.position = shooterPos + delta*t + g*t*t;
			t += dt;
		}

		target.position = new Vector3(_radius * Mathf.Sin(_angle), 0.1f, _radius * Mathf.Cos(_angle));
		_angle += (_speed/_radius) * Time.deltaTime;

		target.rotation = Quaternion.Euler(new Vector3(0, 360*_angle/(2*Mathf.PI) ,0));
	}
}
