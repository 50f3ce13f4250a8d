// Stand-in for Unity's AudioListener (Unity is not here): holds the master volume; nothing is heard.
namespace UnityEngine {
	public class AudioListener : Behaviour {
		public static float volume = 1f;
	}
}
