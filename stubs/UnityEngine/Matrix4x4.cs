// Stand-in for Unity's Matrix4x4 (Unity is not here): only handed to Gizmos.matrix, which draws nothing, so
// it holds no numbers.
namespace UnityEngine {
	public struct Matrix4x4 {
		public static Matrix4x4 identity { get { return new Matrix4x4(); } }
	}
}
