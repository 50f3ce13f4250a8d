// Test helper: starts the game the way the host does (its scene, the frame loop) in a fresh save
// folder, restarts it, and presses the screen's buttons by their placeholder names.
using System;
using System.IO;
using UnityEngine;
using Xunit;

public static class Harness {

	// A first start on a new machine: empty save folder, empty server.
	public static Game Start() {
		PlayerLoop.Reset();
		Application.persistentDataPath = Path.Combine(Path.GetTempPath(), "soak-tests-" + Guid.NewGuid().ToString("N"));
		GSServer.Reset();
		PaymentSupportStore.paid = false;
		return Restart();
	}

	// The game process ends and starts again, with the same save folder and server.
	public static Game Restart() {
		if (Game.inst != null) {
			PlayerLoop.Quit();
		}
		PlayerLoop.Reset();
		Game game = Scene.Build();
		Run(3f);
		return game;
	}

	public static void Run(float seconds) {
		PlayerLoop.Run(seconds);
	}

	// Presses the button drawn with that placeholder's name and lets the screen settle.
	public static void Press(string name) {
		int n = GUIRecorder.FindButton(name);
		Assert.True(n >= 0, "no button " + name + " on the screen");
		GUIRecorder.Press(n);
		Run(2f);
	}
}
