// Stand-in for UnityEngine.Input, KeyCode and Gyroscope (Unity is not here): keys fed by the host or tests
// (Press: a stand-in addition); the desktop has no gyroscope, so it stays off.
using System.Collections.Generic;

namespace UnityEngine {
	public enum KeyCode {
		None = 0, Backspace = 8, Tab = 9, Return = 13, Escape = 27, Space = 32,
		Alpha0 = 48, Alpha1, Alpha2, Alpha3, Alpha4, Alpha5, Alpha6, Alpha7, Alpha8, Alpha9,
		A = 97, B, C, D, E, F, G, H, I, J, K, L, M, N, O, P, Q, R, S, T, U, V, W, X, Y, Z, Delete = 127,
		UpArrow = 273, DownArrow, RightArrow, LeftArrow, Insert, Home, End, PageUp, PageDown,
		F1, F2, F3, F4, F5, F6, F7, F8, F9, F10, F11, F12,
		RightShift = 303, LeftShift, RightControl, LeftControl, RightAlt, LeftAlt,
		Mouse0 = 323, Mouse1, Mouse2
	}

	public class Gyroscope {
		public Vector3 gravity;
		public bool enabled { get { return false; } set { } }
	}

	public static class Input {
		static HashSet<KeyCode> _held = new HashSet<KeyCode>(), _down = new HashSet<KeyCode>(), _up = new HashSet<KeyCode>(), _tapped = new HashSet<KeyCode>();
		public static readonly Gyroscope gyro = new Gyroscope();

		public static bool GetKey(KeyCode key) { return _held.Contains(key); }
		public static bool GetKeyDown(KeyCode key) { return _down.Contains(key); }
		public static bool GetKeyUp(KeyCode key) { return _up.Contains(key); }
		public static bool anyKeyDown { get { return _down.Count > 0; } }

		// Down for the next frame, up the frame after.
		public static void Press(KeyCode key) {
			Hold(key, true);
			_tapped.Add(key);
		}
		static void Hold(KeyCode key, bool down) {
			if (down ? _held.Add(key) : _held.Remove(key)) (down ? _down : _up).Add(key);
		}

		internal static void NextFrame() {
			_down.Clear();
			_up.Clear();
			foreach (KeyCode key in _tapped) Hold(key, false);
			_tapped.Clear();
		}

		internal static void Reset() {
			_held.Clear();
			_down.Clear();
			_up.Clear();
			_tapped.Clear();
		}
	}
}
