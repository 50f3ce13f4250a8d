// Stand-in for Unity's BoxCollider (Unity is not here): a box shape holding its centre and size.
namespace UnityEngine {
	public class BoxCollider : Collider {
		public Vector3 center;
		public Vector3 size = Vector3.one;

		public override Bounds bounds { get { return new Bounds(transform.position + center, size); } }
	}
}
