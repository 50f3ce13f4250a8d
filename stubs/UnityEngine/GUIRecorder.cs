// Stand-in addition to Unity's immediate-mode GUI (Unity is not here): the screen as a record. Each OnGUI
// pass records in call order the labels (their text), textures (their name), buttons and text fields, these
// two numbered in call order; a button without text is named by the texture or label drawn last before it
// in the same rect (else the one whose rect holds its centre). Press and Type act on the next pass.
using System.Collections.Generic;

namespace UnityEngine {
	public static class GUIRecorder {
		public class Entry {
			public string kind, text;
			public Rect rect;
			public int number = -1;
		}

		public static List<Entry> entries = new List<Entry>();
		static List<Entry> _pass;
		static int _press = -1, _pressing = -1, _buttons, _fields;
		static Dictionary<int, string> _typed = new Dictionary<int, string>();

		// Button n of the next pass returns true, as a click on it would.
		public static void Press(int n) { _press = n; }
		// Text field n returns this text in the next pass that draws it; the game keeps it from there.
		public static void Type(int n, string text) { _typed[n] = text; }
		public static int FindButton(string name) {
			foreach (Entry e in entries) if (e.kind == "button" && e.text == name) return e.number;
			return -1;
		}

		internal static void Begin() {
			_pass = new List<Entry>();
			_pressing = _press;
			_press = -1;
			_buttons = _fields = 0;
		}
		internal static void End() {
			entries = _pass;
			_pass = null;
		}
		internal static void Reset() {
			entries = new List<Entry>();
			_pass = null;
			_press = -1;
			_typed.Clear();
		}

		internal static Entry Add(string kind, string text, Rect rect) {
			Entry e = new Entry();
			e.kind = kind;
			e.text = text;
			e.rect = rect;
			if (_pass != null) _pass.Add(e);
			return e;
		}

		internal static bool Button(Rect rect, string text) {
			if (_pass == null) return false;
			Entry e = Add("button", string.IsNullOrEmpty(text) ? Name(rect) : text, rect);
			e.number = _buttons++;
			return e.number == _pressing;
		}

		internal static string TextField(Rect rect, string text) {
			if (_pass == null) return text;
			int n = _fields++;
			string typed;
			if (_typed.TryGetValue(n, out typed)) {
				_typed.Remove(n);
				text = typed;
			}
			Add("textfield", text, rect).number = n;
			return text;
		}

		static string Name(Rect rect) {
			for (int i = _pass.Count - 1; i >= 0; i--) if (Drawn(_pass[i]) && _pass[i].rect == rect) return _pass[i].text;
			for (int i = _pass.Count - 1; i >= 0; i--) if (Drawn(_pass[i]) && _pass[i].rect.Contains(rect.center)) return _pass[i].text;
			return "";
		}
		static bool Drawn(Entry e) { return e.kind == "texture" || e.kind == "label"; }
	}
}
