/*
 * The game's Android activity as seen from C#: its Java object, and a way to run work on its UI
 * thread (here the work runs at once).
 */
using UnityEngine;

public class AndroidActivity {
	public static AndroidJavaObject context = new AndroidJavaObject("com.unity3d.player.UnityPlayerActivity");

	public static void RunOnUIThread(AndroidJavaRunnable runnable) {
		runnable();
	}
}
