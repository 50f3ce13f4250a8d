/*
 * Keeps one static table from text ids to translated strings. SetLanguage replaces the table from
 * a tab-separated resource file, and Format looks ids up there, falling back to the id itself.
 * Calling Format before any SetLanguage call searches an empty table.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

public class Localization {
	
	private static Dictionary<string, string> _localizedText = new Dictionary<string, string>();
	
	public static void SetLanguage(string language = null) {
		
		if (language==null) {
			switch (Application.systemLanguage) {
				// Chinese maps to "cn", and every other system language loads the base file whose
				// suffix is empty.
				case SystemLanguage.Chinese:
					language = "cn";
					break;
				default:
					language = string.Empty;
					break;
			}
		} else {
			// force caller usage of null for non-english
		}
		
		// Builds a fresh table, so keys from an earlier language never carry over into the new
		// one.
		_localizedText = new Dictionary<string, string>();
		
		TextAsset langText = Resources.Load<TextAsset>("Languages/language_"+language);
		if (langText==null) {
			language = string.Empty; // fall back to empty language
			langText = Resources.Load<TextAsset>("Languages/language_"+language);
		}
		
		if (langText!=null) {
			string txt = langText.text;
			string[] lines = txt.Split(new char[] { '\n' });
			foreach (string line in lines) {
				string[] columns = line.Split( new char[] { '\t' } );
				// Keeps only lines with exactly one tab, so blank lines and lines with extra tabs
				// are skipped; a literal backslash-n in the text becomes a line break.
				if (columns!=null && columns.Length==2) {
					_localizedText[columns[0]] = columns[1].Replace("\\n", "\n");
				}
			}
		}
		DebugOnly.Log("Loaded "+_localizedText.Count+" language strings");
	}

	public static string Format(string text_id, params object[] value) {
		string str;
		if (!_localizedText.TryGetValue(text_id, out str)) {
			str = text_id;
			// Caches the id as its own text, so repeated misses return it straight from the table.
			_localizedText[text_id] = text_id; // store missing text keys, be sure to export!
		}
		try {
			if (value==null || value.Length==0) {
				return str;
			} else {
				// With "Score: {0}" stored under "score", Format("score", 5) gives "Score: 5"; a
				// format error returns the pattern unchanged.
				return string.Format(str, value);
			}
		} catch {
			DebugOnly.Log("Failed to format string ["+str+"] with values "+value);
			return str;
		}
	}
}
