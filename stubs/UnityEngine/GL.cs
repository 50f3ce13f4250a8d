// Stand-in for Unity's GL (Unity is not here): immediate-mode drawing calls; nothing is drawn.
namespace UnityEngine {
	public static class GL {
		public const int QUADS = 7;

		public static void PushMatrix() { }
		public static void PopMatrix() { }
		public static void LoadPixelMatrix(float left, float right, float bottom, float top) { }
		public static void Begin(int mode) { }
		public static void End() { }
		public static void Vertex3(float x, float y, float z) { }
	}
}
