// Stand-in for Unity's Animation and WrapMode (Unity is not here): holds which clip plays; nothing moves.
namespace UnityEngine {
	public enum WrapMode { Default = 0, Once = 1, Clamp = 1, Loop = 2, PingPong = 4, ClampForever = 8 }

	public class Animation : Behaviour {
		string _playing;
		public WrapMode wrapMode;

		public bool isPlaying { get { return _playing != null; } }
		public bool IsPlaying(string name) { return name == _playing; }
		public bool Play() { return Play(""); }
		public bool Play(string animation) { _playing = animation; return true; }
		public void CrossFade(string animation) { _playing = animation; }
		public void Rewind() { }
		public void Stop() { _playing = null; }
	}
}
