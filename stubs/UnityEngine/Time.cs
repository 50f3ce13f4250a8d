// Stand-in for UnityEngine.Time (Unity is not here): game time advanced by PlayerLoop, one frameTime per
// frame (scaled by timeScale), with fixed steps of fixedDeltaTime; inside FixedUpdate time and deltaTime are
// the fixed ones, as in Unity.
namespace UnityEngine {
	public static class Time {
		public static float timeScale = 1f, fixedDeltaTime = 0.02f;
		public static int frameCount;
		internal static double unscaled;
		static double _time, _fixedTime;
		static float _deltaTime;
		static bool _inFixed;

		public static float time { get { return (float)(_inFixed ? _fixedTime : _time); } }
		public static float deltaTime { get { return _inFixed ? fixedDeltaTime : _deltaTime; } }
		public static float fixedTime { get { return (float)_fixedTime; } }

		internal static void Advance(float frameTime) {
			frameCount++;
			unscaled += frameTime;
			_deltaTime = frameTime * timeScale;
			_time += _deltaTime;
		}

		// The next fixed step, if the frame's time reaches it.
		internal static bool FixedStep() {
			_inFixed = _fixedTime + fixedDeltaTime <= _time + 1e-6;
			if (_inFixed) _fixedTime += fixedDeltaTime;
			return _inFixed;
		}

		internal static void Reset() {
			timeScale = 1f;
			fixedDeltaTime = 0.02f;
			frameCount = 0;
			unscaled = _time = _fixedTime = _deltaTime = 0;
			_inFixed = false;
		}
	}
}
