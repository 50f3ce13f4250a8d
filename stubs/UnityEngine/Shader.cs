// Stand-in for Unity's Shader (Unity is not here): a named shader; nothing is compiled or drawn.
namespace UnityEngine {
	public class Shader : Object {
		public static Shader Find(string name) { Shader s = new Shader(); s.name = name; return s; }
	}
}
