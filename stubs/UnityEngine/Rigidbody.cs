// Stand-in for Unity's Rigidbody and ForceMode (Unity is not here): a body holding its values. There is no
// physics solver: forces change the velocity at once, and nothing moves the body.
namespace UnityEngine {
	public enum ForceMode { Force = 0, Impulse = 1, VelocityChange = 2, Acceleration = 5 }

	public class Rigidbody : Component {
		public Vector3 velocity, angularVelocity;
		public Vector3 inertiaTensor = Vector3.one;
		public Quaternion inertiaTensorRotation = Quaternion.identity;
		public float mass = 1f;
		public bool isKinematic;

		public void AddForce(Vector3 force) { AddForce(force, ForceMode.Force); }
		public void AddForce(Vector3 force, ForceMode mode) {
			if (isKinematic) {
				return;
			}
			if (mode == ForceMode.Force || mode == ForceMode.Impulse) {
				force /= mass;
			}
			velocity += mode == ForceMode.Force || mode == ForceMode.Acceleration ? force * Time.fixedDeltaTime : force;
		}
		public void AddForceAtPosition(Vector3 force, Vector3 position, ForceMode mode) { AddForce(force, mode); }
	}
}
