// Stand-in for Unity's Ray (Unity is not here): an origin and a normalized direction.
namespace UnityEngine {
	public struct Ray {
		Vector3 _direction;
		public Vector3 origin;

		public Ray(Vector3 origin, Vector3 direction) { this.origin = origin; _direction = direction.normalized; }

		public Vector3 direction { get { return _direction; } set { _direction = value.normalized; } }
		public override string ToString() { return "Origin: " + origin + ", Dir: " + _direction; }
	}
}
