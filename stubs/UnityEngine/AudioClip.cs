// Stand-in for Unity's AudioClip (Unity is not here): a named sound with no samples, so it lasts no time.
namespace UnityEngine {
	public class AudioClip : Object {
		public float length { get { return 0f; } }
	}
}
