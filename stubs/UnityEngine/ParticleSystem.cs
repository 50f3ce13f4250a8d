// Stand-in for Unity's ParticleSystem (Unity is not here): holds whether it plays; no particles exist. One that
// does not loop stops after its duration, as in Unity.
namespace UnityEngine {
	public class ParticleSystem : Component {
		bool _playing;
		float _started;
		public bool playOnAwake = true, enableEmission = true, loop = true;
		public float duration = 5f;

		public bool isPlaying { get { return _playing && (loop || Time.time < _started + duration); } }
		public bool isStopped { get { return !isPlaying; } }

		public void Play() { _playing = true; _started = Time.time; }
		public void Stop() { _playing = false; }
		public void Clear() { }
	}
}
