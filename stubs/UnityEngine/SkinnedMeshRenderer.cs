// Stand-in for Unity's SkinnedMeshRenderer (Unity is not here): a Renderer holding the root bone of its skeleton.
namespace UnityEngine {
	public class SkinnedMeshRenderer : Renderer {
		public Transform rootBone;
	}
}
