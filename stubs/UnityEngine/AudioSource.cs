// Stand-in for Unity's AudioSource (Unity is not here): holds its clip and settings; nothing is heard.
namespace UnityEngine {
	public class AudioSource : Behaviour {
		AudioClip _clip;
		bool _playing;
		public float volume = 1f, pitch = 1f;
		public bool loop;

		// As in Unity, giving a playing source another clip stops it.
		public AudioClip clip { get { return _clip; } set { if (value != _clip) _playing = false; _clip = value; } }

		// Clips here hold no samples, so one that does not loop is over as soon as it starts.
		public bool isPlaying { get { return _playing && loop; } }

		public void Play() { _playing = _clip != null; }
		public void PlayOneShot(AudioClip clip) { }
		public void Stop() { _playing = false; }
		public void Pause() { _playing = false; }
	}
}
