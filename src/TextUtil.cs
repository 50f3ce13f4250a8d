/*
 * Breaks text into display lines no longer than maxchar, cutting at spaces where it can. Also
 * holds a self-test for the wrapping and a string comparison that handles null.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Text;

public class TextUtil {
	
	public static List<string> WrapText(string orgtext, int maxchar) {
		
		List<string> splittext = new List<string>();
		
		int startpos = 0;
		// Splits on newlines and trims every piece except one that comes after the last newline;
		// "abcd\n" yields only "abcd", and "" yields nothing.
		for (int i=0; i<orgtext.Length; i++) {
			if (orgtext[i]=='\n') {
				splittext.Add( orgtext.Substring(startpos, i-startpos).Trim() );
				startpos = i+1;
			}
		}
		if (startpos<orgtext.Length) {
			splittext.Add( orgtext.Substring(startpos, orgtext.Length-startpos) );
		}
		
		List<string> finaltext = new List<string>();
		
		for (int j = 0; j < splittext.Count; j++) {
			string thisline = splittext[j];
			while (thisline.Length>maxchar) {
				int rightspace = maxchar;
				// Searches left from index maxchar, which exists because the line is longer than
				// maxchar. With width 20, "34567890a 1234567890123456789 0a" finds the space at
				// index 9 and emits "34567890a".
				for (; rightspace > 0 && thisline[rightspace]!=' '; rightspace--) {
				}
				if (rightspace==0) {
					// When there is no space after index 0, the word is cut hard, so
					// "12345678901234567890a" becomes "12345678901234567890" and "a".
					rightspace = maxchar;
				} else {
					rightspace++; // consume space, as it will be trimmed
				}
				finaltext.Add( thisline.Substring(0, Mathf.Min(rightspace,thisline.Length)).Trim() );
				thisline = thisline.Substring( rightspace, thisline.Length-rightspace );
			}
			// An empty last line is dropped, so "\n" gives no lines, while "\nabcd" keeps its
			// leading empty line.
			if (j!=splittext.Count-1 || thisline.Length>0) {
				finaltext.Add( thisline );
			}
		}
		return finaltext;
	}
	
	/// <summary>
	/// Runs WrapText at width 20 on edge cases and passes each result to DebugOnly.Format as
	/// bracketed lines. The cases include empty input, bare newlines and words longer than the
	/// width.
	/// </summary>
	public static void TestAll() {
		
		Test("");
		Test("\n");
		Test("abcd\n");
		Test("\nabcd");
		Test("abcde\nfghijkl");
		Test("1234567890\n1234567890");
		Test("12345678901234567890\n");
		Test("12345678901234567890a\n");
		Test("12345678901234567890a12345678901234567890a");
		Test("123 456 789012\n34567890a 1234567890123456789 0a");
	}
	
	private static void Test(string t) {
		List<string> lines = WrapText(t,20);
		StringBuilder builder = new StringBuilder();
		foreach (string s in lines) {
			builder.AppendFormat("[{0}]", s);
		}
		DebugOnly.Format("Wrapping [{0}] to {1} lines: {2}", t, lines.Count, builder.ToString());
	}
    
    /// <summary>
    /// Returns true when both strings are null or equal by value.
    /// </summary>
    public static bool AreEqual( string s1, string s2 ) {
        if( s1 == s2 ) return true;
        if( s1 == null ) return false;
        if( s2 == null ) return false;
        return s1.Equals( s2 );
    }
}
