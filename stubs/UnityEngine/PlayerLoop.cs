// Stand-in for Unity's player loop (Unity is not here): what Unity does each frame, run by the host and the
// tests. Stand-in addition.
namespace UnityEngine {
	public static class PlayerLoop {
		public static float frameTime = 1f / 30f;

		// One frame: Start, Update, coroutines, fixed steps, LateUpdate, OnGUI, end of frame, input.
		public static void RunFrame() {
			Time.Advance(frameTime);
			for (int i = 0; i < MonoBehaviour.all.Count; i++) {
				MonoBehaviour m = MonoBehaviour.all[i];
				if (m.running && !m.started) {
					m.started = true;
					m.Call("Start", MonoBehaviour.none);
				}
			}
			Each("Update");
			Coroutine.Run(Coroutine.Frame);
			while (Time.FixedStep()) {
				Each("FixedUpdate");
				Coroutine.Run(Coroutine.Fixed);
			}
			Each("LateUpdate");
			GUIRecorder.Begin();
			Each("OnGUI");
			GUIRecorder.End();
			Coroutine.Run(Coroutine.EndOfFrame);
			Object.DestroyPending();
			MonoBehaviour.all.RemoveAll(delegate(MonoBehaviour m) { return m.destroyed; });
			Input.NextFrame();
		}

		static void Each(string message) {
			for (int i = 0; i < MonoBehaviour.all.Count; i++) {
				MonoBehaviour m = MonoBehaviour.all[i];
				if (m.running && m.started) m.Call(message, MonoBehaviour.none);
			}
		}

		// Frames until that many seconds (unscaled) have passed or Application.Quit was called.
		public static void Run(float seconds) {
			double end = Time.unscaled + seconds - frameTime / 2;
			while (Time.unscaled < end && !Application.quitRequested) RunFrame();
		}

		// What Unity does at quit.
		public static void Quit() {
			foreach (MonoBehaviour m in MonoBehaviour.all.ToArray()) {
				if (!m.destroyed && m.gameObject.activeInHierarchy) m.Call("OnApplicationQuit", MonoBehaviour.none);
			}
			PlayerPrefs.Save();
		}

		// A new process: every object gone (no messages), time, input, screen and quit flag cleared, PlayerPrefs
		// read again from the file.
		public static void Reset() {
			foreach (GameObject g in GameObject.all) {
				g.destroyed = true;
				foreach (Component c in g.comps) c.destroyed = true;
			}
			GameObject.all.Clear();
			MonoBehaviour.all.Clear();
			Coroutine.all.Clear();
			Object.pending.Clear();
			Time.Reset();
			Input.Reset();
			GUIRecorder.Reset();
			Application.quitRequested = false;
			Application.logCallback = null;
			PlayerPrefs.Unload();
		}
	}
}
