// Stand-in for Unity's Font (Unity is not here): a named font; no glyphs are drawn.
namespace UnityEngine {
	public class Font : Object { }
}
