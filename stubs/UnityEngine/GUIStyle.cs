// Stand-in for Unity's GUIStyle, GUIStyleState, GUIContent, TextAnchor and TextClipping (Unity is not here):
// settings that are kept; text is measured as if each character were half the font size wide.
using System;

namespace UnityEngine {
	public enum TextAnchor { UpperLeft, UpperCenter, UpperRight, MiddleLeft, MiddleCenter, MiddleRight, LowerLeft, LowerCenter, LowerRight }
	public enum TextClipping { Overflow, Clip }

	[Serializable]
	public class GUIStyleState {
		public Color textColor;
	}

	[Serializable]
	public class GUIContent {
		public string text;
		public GUIContent() { }
		public GUIContent(string text) { this.text = text; }
	}

	[Serializable]
	public class GUIStyle {
		public static GUIStyle none = new GUIStyle();
		public Font font;
		public int fontSize;
		public TextAnchor alignment;
		public TextClipping clipping;
		public GUIStyleState normal = new GUIStyleState();

		float charWidth { get { return (fontSize > 0 ? fontSize : 13) * 0.5f; } }

		public void CalcMinMaxWidth(GUIContent content, out float minWidth, out float maxWidth) {
			minWidth = maxWidth = 0f;
			foreach (string line in content.text.Split('\n')) maxWidth = Math.Max(maxWidth, line.Length * charWidth);
			foreach (string word in content.text.Split(' ', '\n')) minWidth = Math.Max(minWidth, word.Length * charWidth);
		}

		public float CalcHeight(GUIContent content, float width) {
			int lines = 0;
			foreach (string line in content.text.Split('\n')) lines += Math.Max(1, (int)Math.Ceiling(line.Length * charWidth / Math.Max(width, charWidth)));
			return lines * charWidth * 2.4f;
		}
	}
}
