// Stand-in for Unity's Collision (Unity is not here): what OnCollisionEnter/Stay receive; the sender fills it.
namespace UnityEngine {
	public class Collision {
		public Collider collider;

		public GameObject gameObject { get { return collider.gameObject; } }
		public Transform transform { get { return collider.transform; } }
	}
}
