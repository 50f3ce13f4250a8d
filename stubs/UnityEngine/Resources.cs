// Stand-in for UnityEngine.Resources and TextAsset (Unity is not here): Load<TextAsset>(path) reads
// Resources/<path>.txt beside the running program; anything else is not there (null).
using System;
using System.IO;

namespace UnityEngine {
	public class TextAsset : Object {
		public readonly string text;
		public TextAsset(string text) { this.text = text; }
	}

	public static class Resources {
		public static T Load<T>(string path) where T : Object {
			string file = Path.Combine(AppContext.BaseDirectory, "Resources", path + ".txt");
			if (!typeof(T).IsAssignableFrom(typeof(TextAsset)) || !File.Exists(file)) return null;
			TextAsset asset = new TextAsset(File.ReadAllText(file));
			asset.name = Path.GetFileName(path);
			return (T)(Object)asset;
		}
	}
}
