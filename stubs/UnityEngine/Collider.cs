// Stand-in for Unity's Collider (Unity is not here): a shape that holds its values; no physics solver runs it.
namespace UnityEngine {
	public class Collider : Component {
		public bool enabled = true;
		public bool isTrigger;

		// The world box around the shape (position and centre; rotation and scale are not applied).
		public virtual Bounds bounds { get { return new Bounds(transform.position, Vector3.zero); } }
	}
}
