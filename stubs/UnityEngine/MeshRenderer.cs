// Stand-in for Unity's MeshRenderer (Unity is not here): a Renderer of the MeshFilter's mesh; nothing is drawn.
namespace UnityEngine {
	public class MeshRenderer : Renderer {
	}
}
