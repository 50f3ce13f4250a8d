// Stand-in for Unity's LayerMask (Unity is not here): a bit mask of layers. The project's layer settings are not
// here: Unity's built-in layers have their numbers, and each other name the code asks for becomes the next
// free user layer (8 to 31), as the project's settings would have defined it.
using System.Collections.Generic;

namespace UnityEngine {
	public struct LayerMask {
		static readonly List<string> _names = new List<string>(new string[] { "Default", "TransparentFX", "Ignore Raycast", "", "Water", "UI", "", "" });

		int _mask;
		public int value { get { return _mask; } set { _mask = value; } }

		public static implicit operator int(LayerMask m) { return m._mask; }
		public static implicit operator LayerMask(int i) { LayerMask m = new LayerMask(); m._mask = i; return m; }

		public static int NameToLayer(string name) {
			int i = string.IsNullOrEmpty(name) ? -1 : _names.IndexOf(name);
			if (i < 0 && !string.IsNullOrEmpty(name) && _names.Count < 32) {
				_names.Add(name);
				i = _names.Count - 1;
			}
			return i;
		}
	}
}
