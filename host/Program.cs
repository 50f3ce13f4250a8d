/*
 * The start: does Unity's part for the game. Builds the scene's objects, runs the frame loop until the
 * boot settles, then runs one command per line of standard input until Application.Quit or the end of
 * input: `press N` presses button N of the screen, a KeyCode name presses that key for a frame,
 * `type N TEXT` fills text field N, `wait S` runs S seconds. Prints each change of the game's state,
 * and after each command the screen: its labels and its numbered buttons.
 * The save folder (Application.persistentDataPath) is the first argument, else PERSISTENT_DATA_PATH.
 */
using System;
using System.Text;
using UnityEngine;

public static class Program {

	static GameState _state = GameState.LAUNCH;

	public static int Main(string[] args) {
		if (args.Length > 0) {
			Application.persistentDataPath = args[0];
		}
		Console.WriteLine("state " + _state);
		Scene.Build();
		Run(3f);
		PrintScreen();
		string line;
		while (!Application.quitRequested && (line = Console.ReadLine()) != null) {
			string[] words = line.Trim().Split(new char[] { ' ' }, 3, StringSplitOptions.RemoveEmptyEntries);
			if (words.Length == 0) {
				continue;
			}
			Console.WriteLine("> " + line.Trim());
			KeyCode key;
			if (words[0] == "press" && words.Length > 1) {
				GUIRecorder.Press(int.Parse(words[1]));
			} else if (words[0] == "type" && words.Length > 1) {
				GUIRecorder.Type(int.Parse(words[1]), words.Length > 2 ? words[2] : string.Empty);
			} else if (words[0] == "wait" && words.Length > 1) {
				Run(float.Parse(words[1], System.Globalization.CultureInfo.InvariantCulture));
			} else if (Enum.TryParse<KeyCode>(words[0], true, out key)) {
				Input.Press(key);
			} else {
				Console.WriteLine("unknown command");
				continue;
			}
			Run(2f);
			PrintScreen();
		}
		PlayerLoop.Quit();
		return 0;
	}

	// Runs the frame loop for that many seconds, printing each change of the game's state.
	static void Run(float seconds) {
		for (float t = 0; t < seconds && !Application.quitRequested; t += PlayerLoop.frameTime) {
			PlayerLoop.RunFrame();
			if (Game.inst.state != _state) {
				_state = Game.inst.state;
				Console.WriteLine("state " + _state);
			}
		}
	}

	static void PrintScreen() {
		StringBuilder sb = new StringBuilder();
		string last = null;
		foreach (GUIRecorder.Entry e in GUIRecorder.entries) {
			if (e.kind == "label" && e.text != last) {
				sb.AppendLine("  \"" + e.text + "\"");
			} else if (e.kind == "button") {
				sb.AppendLine("  [" + e.number + "] " + e.text);
			} else if (e.kind == "textfield") {
				sb.AppendLine("  {" + e.number + "} " + e.text);
			}
			last = e.kind == "label" ? e.text : null;
		}
		Console.Write(sb.ToString());
	}
}
