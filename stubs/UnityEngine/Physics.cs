// Stand-in for Unity's Physics (Unity is not here): there is no physics solver. A ray is a query: it hits the
// nearest box (Collider.bounds) of a live, enabled collider on the masked layers that it meets from outside.
namespace UnityEngine {
	public static class Physics {
		public static bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance) { return Raycast(ray, out hitInfo, maxDistance, -1); }
		public static bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance, int layerMask) {
			hitInfo = new RaycastHit();
			hitInfo.distance = maxDistance;
			foreach (Collider c in Object.FindObjectsOfType<Collider>()) {
				float d = Enter(ray, c.bounds);
				if (c.enabled && (layerMask & (1 << c.gameObject.layer)) != 0 && d >= 0 && d <= hitInfo.distance) {
					hitInfo.collider = c;
					hitInfo.distance = d;
					hitInfo.point = ray.origin + ray.direction * d;
				}
			}
			return hitInfo.collider != null;
		}
		public static Collider[] OverlapSphere(Vector3 position, float radius, int layerMask) { return new Collider[0]; }
		public static void IgnoreLayerCollision(int layer1, int layer2, bool ignore) { }

		// How far along the ray it enters the box; -1 when it misses or starts inside.
		static float Enter(Ray ray, Bounds b) {
			float[] o = { ray.origin.x, ray.origin.y, ray.origin.z }, d = { ray.direction.x, ray.direction.y, ray.direction.z };
			float[] min = { b.center.x - b.extents.x, b.center.y - b.extents.y, b.center.z - b.extents.z };
			float[] max = { b.center.x + b.extents.x, b.center.y + b.extents.y, b.center.z + b.extents.z };
			float near = float.NegativeInfinity, far = float.PositiveInfinity;
			for (int i = 0; i < 3; i++) {
				if (d[i] == 0f) {
					if (o[i] < min[i] || o[i] > max[i]) return -1f;
				} else {
					float t1 = (min[i] - o[i]) / d[i], t2 = (max[i] - o[i]) / d[i];
					near = Mathf.Max(near, Mathf.Min(t1, t2));
					far = Mathf.Min(far, Mathf.Max(t1, t2));
				}
			}
			return near <= far && near >= 0f ? near : -1f;
		}
	}
}
