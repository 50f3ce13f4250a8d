// Stand-in for UnityEngine.Camera (Unity is not here): nothing is rendered; a pinhole model answers where a
// screen point looks. main is the first live enabled camera tagged "MainCamera", else the first live one.
using System;

namespace UnityEngine {
	public class Camera : Behaviour {
		public float fieldOfView = 60f, nearClipPlane = 0.3f;

		public float aspect { get { return (float)Screen.width / Screen.height; } }

		public static Camera main {
			get {
				Camera[] cameras = FindObjectsOfType<Camera>();
				foreach (Camera c in cameras) if (c.enabled && c.tag == "MainCamera") return c;
				return cameras.Length > 0 ? cameras[0] : null;
			}
		}

		// A ray from the near plane through a screen point (pixels, origin bottom left).
		public Ray ScreenPointToRay(Vector3 position) {
			float x = 2f * position.x / Screen.width - 1f, y = 2f * position.y / Screen.height - 1f;
			float h = (float)Math.Tan(fieldOfView * Math.PI / 360.0);
			Vector3 d = transform.rotation * new Vector3(x * h * aspect, y * h, 1f);
			return new Ray(transform.position + d * nearClipPlane, d);
		}
	}
}
