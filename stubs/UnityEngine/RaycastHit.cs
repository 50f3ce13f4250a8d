// Stand-in for Unity's RaycastHit (Unity is not here): what a ray hit (Physics.Raycast fills it).
namespace UnityEngine {
	public struct RaycastHit {
		public Vector3 point, normal;
		public float distance;
		public Collider collider;

		public Transform transform { get { return collider == null ? null : collider.transform; } }
	}
}
