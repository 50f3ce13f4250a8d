// Stand-in for Unity's Gizmos (Unity is not here): editor drawing; holds its colour and matrix, draws nothing.
namespace UnityEngine {
	public static class Gizmos {
		public static Color color = Color.white;
		public static Matrix4x4 matrix;

		public static void DrawLine(Vector3 from, Vector3 to) { }
		public static void DrawSphere(Vector3 center, float radius) { }
		public static void DrawCube(Vector3 center, Vector3 size) { }
	}
}
