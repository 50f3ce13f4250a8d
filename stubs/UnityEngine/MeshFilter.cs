// Stand-in for Unity's MeshFilter (Unity is not here): holds the mesh that its renderer would draw.
namespace UnityEngine {
	public class MeshFilter : Component {
		public Mesh sharedMesh;

		public Mesh mesh { get { if (sharedMesh == null) sharedMesh = new Mesh(); return sharedMesh; } set { sharedMesh = value; } }
	}
}
