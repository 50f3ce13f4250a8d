// Stand-in for Unity's GUI and GUILayout (Unity is not here): nothing is drawn; every call goes to the
// screen record (GUIRecorder), and buttons and text fields answer from it.
namespace UnityEngine {
	public static class GUI {
		public static Color color = Color.white;

		public static void Label(Rect position, string text, GUIStyle style) { GUIRecorder.Add("label", text, position); }
		public static void Label(Rect position, GUIContent content, GUIStyle style) { GUIRecorder.Add("label", content.text, position); }
		public static void DrawTextureWithTexCoords(Rect position, Texture image, Rect texCoords) { GUIRecorder.Add("texture", image.name, position); }
		public static bool Button(Rect position, string text, GUIStyle style) { return GUIRecorder.Button(position, text); }
		public static string TextField(Rect position, string text, GUIStyle style) { return GUIRecorder.TextField(position, text); }

		// The view does not scroll by itself here; what is inside is recorded in its own coordinates.
		public static Vector2 BeginScrollView(Rect position, Vector2 scrollPosition, Rect viewRect, GUIStyle horizontalScrollbar, GUIStyle verticalScrollbar) { return scrollPosition; }
		public static void EndScrollView() { }
	}

	// No layout is worked out: layout calls are recorded with an empty rect.
	public static class GUILayout {
		public static void Label(string text) { GUIRecorder.Add("label", text, new Rect()); }
		public static bool Button(string text) { return GUIRecorder.Button(new Rect(), text); }
		public static void BeginHorizontal() { }
		public static void EndHorizontal() { }
	}
}
