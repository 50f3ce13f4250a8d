// Stand-in for Unity's Bounds (Unity is not here): an axis-aligned box given by its centre and size.
namespace UnityEngine {
	public struct Bounds {
		public Vector3 center, size;

		public Bounds(Vector3 center, Vector3 size) { this.center = center; this.size = size; }

		public Vector3 extents { get { return size * 0.5f; } set { size = value * 2f; } }
		public override string ToString() { return "Center: " + center + ", Extents: " + extents; }
	}
}
