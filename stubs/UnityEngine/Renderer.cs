// Stand-in for Unity's Renderer (Unity is not here): holds whether it draws and its material; nothing is drawn.
namespace UnityEngine {
	public class Renderer : Component {
		public bool enabled = true;
		public Material sharedMaterial;

		// Like Unity's, a renderer always has a material: a plain one until one is given. Not copied per renderer.
		public Material material {
			get { if (sharedMaterial == null) sharedMaterial = new Material((Shader)null); return sharedMaterial; }
			set { sharedMaterial = value; }
		}
	}
}
