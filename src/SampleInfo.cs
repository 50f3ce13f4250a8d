/*
 * Draws a text panel about iTween each OnGUI pass, with a button whose label and action open the
 * same web page.
 */
using UnityEngine;

public class SampleInfo : MonoBehaviour {
	
	void OnGUI () {
		GUILayout.Label("iTween can spin, shake, punch, move, handle audio, fade color and transparency \nand much more with each task needing only one line of code.");
		// The horizontal group keeps the second label and the link button on one row, so
		// BeginHorizontal and EndHorizontal must stay paired.
		GUILayout.BeginHorizontal();
		GUILayout.Label("iTween works with C#, JavaScript and Boo. For full documentation and examples visit:");
		if(GUILayout.Button("http://itween.pixelplacement.com")){
			Application.OpenURL ("http://itween.pixelplacement.com");
		}
		GUILayout.EndHorizontal();
	}
	
}
