// Stand-in for Unity's SphereCollider (Unity is not here): a sphere shape holding its centre and radius.
namespace UnityEngine {
	public class SphereCollider : Collider {
		public Vector3 center;
		public float radius = 0.5f;

		public override Bounds bounds { get { return new Bounds(transform.position + center, Vector3.one * (radius * 2f)); } }
	}
}
