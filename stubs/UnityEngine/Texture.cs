// Stand-in for Unity's Texture (Unity is not here): an image's size; its name is the Object's.
namespace UnityEngine {
	public class Texture : Object {
		public virtual int width { get { return 0; } }
		public virtual int height { get { return 0; } }
	}
}
