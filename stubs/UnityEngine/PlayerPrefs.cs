// Stand-in for UnityEngine.PlayerPrefs (Unity is not here): strings kept in PlayerPrefs.txt under
// Application.persistentDataPath, one escaped "key=value" a line; read on first use, written on Save (and by
// PlayerLoop.Quit).
using System;
using System.Collections.Generic;
using System.IO;

namespace UnityEngine {
	/// <summary>
	/// Holds strings in memory, read lazily from an escaped key=value text file and written only by
	/// Save, while Unity keeps them in a per-platform store.
	/// </summary>
	public static class PlayerPrefs {
		static Dictionary<string, string> _prefs;

		static string file { get { return Path.Combine(Application.persistentDataPath, "PlayerPrefs.txt"); } }

		static Dictionary<string, string> prefs {
			get {
				if (_prefs == null) {
					_prefs = new Dictionary<string, string>();
					if (File.Exists(file)) {
						foreach (string line in File.ReadAllLines(file)) {
							int eq = line.IndexOf('=');
							if (eq > 0) _prefs[Uri.UnescapeDataString(line.Substring(0, eq))] = Uri.UnescapeDataString(line.Substring(eq + 1));
						}
					}
				}
				return _prefs;
			}
		}

		public static string GetString(string key, string defaultValue = "") {
			string value;
			return prefs.TryGetValue(key, out value) ? value : defaultValue;
		}
		public static void SetString(string key, string value) { prefs[key] = value; }
		public static void DeleteAll() { prefs.Clear(); }

		public static void Save() {
			if (_prefs == null) return;
			List<string> lines = new List<string>();
			foreach (KeyValuePair<string, string> p in _prefs) lines.Add(Uri.EscapeDataString(p.Key) + "=" + Uri.EscapeDataString(p.Value));
			Directory.CreateDirectory(Application.persistentDataPath);
			File.WriteAllLines(file, lines);
		}

		internal static void Unload() { _prefs = null; }
	}
}
