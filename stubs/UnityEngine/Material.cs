// Stand-in for Unity's Material (Unity is not here): a shader with its named properties, held; nothing is drawn.
using System.Collections.Generic;

namespace UnityEngine {
	public class Material : Object {
		readonly Dictionary<string, object> _props = new Dictionary<string, object>();
		public Shader shader;
		public Vector2 mainTextureOffset;

		public Material(Shader shader) { this.shader = shader; }

		public int passCount { get { return 1; } }

		public void SetFloat(string name, float value) { _props[name] = value; }
		public void SetVector(string name, Vector4 value) { _props[name] = value; }
		public void SetColor(string name, Color value) { _props[name] = value; }
		public bool SetPass(int pass) { return true; }
	}
}
