// Stand-in for Unity's Mesh (Unity is not here): vertex data held in arrays; nothing is drawn.
namespace UnityEngine {
	public class Mesh : Object {
		public Vector3[] vertices = new Vector3[0];
		public Color[] colors = new Color[0];
		public int[] triangles = new int[0];

		public void Clear() {
			vertices = new Vector3[0]; colors = new Color[0]; triangles = new int[0];
		}
	}
}
