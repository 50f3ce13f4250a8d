// Test helper: starts the game the way the host does (its scene, the frame loop) in a fresh save
// folder, restarts it, and presses the screen's buttons by their placeholder names.
using System;
using System.IO;
using UnityEngine;
using Xunit;

public static class Harness {

	// A first start on a new machine: empty save folder, empty server. Content, if given, is added to
	// the scene before its first frame.
	public static Game Start(Action<Game> content = null) {
		PlayerLoop.Reset();
		Application.persistentDataPath = Path.Combine(Path.GetTempPath(), "soak-tests-" + Guid.NewGuid().ToString("N"));
		GSServer.Reset();
		PaymentSupportStore.paid = false;
		return Restart(content);
	}

	// The game process ends and starts again, with the same save folder and server.
	public static Game Restart(Action<Game> content = null) {
		if (Game.inst != null) {
			PlayerLoop.Quit();
		}
		PlayerLoop.Reset();
		Game game = Scene.Build();
		if (content != null) {
			content(game);
		}
		Run(3f);
		return game;
	}

	// The game starts on another device, with its own save folder, on the same server. Its id keeps
	// the first four characters, which the save's key was made from once in this process.
	public static Game OtherDevice() {
		PlayerLoop.Quit();
		PlayerLoop.Reset();
		Application.persistentDataPath += "-other";
		SystemInfo.deviceUniqueIdentifier += "-other";
		return Restart();
	}

	// A first start, then the comic, the first boss's Play and the shop's Play into a run.
	public static Game StartRun(Action<Game> content = null) {
		Game game = Start(content);
		Press("_comic[0]");
		Press("_texturePlay");
		Press("_shopPlay");
		Assert.Equal(GameState.RUNNING, game.state);
		return game;
	}

	// A character beside the host's one, with a blank placeholder body.
	public static CharacterDef AddCharacter(Game game, string id) {
		CharacterDef added = new CharacterDef();
		added.id = id;
		added.isInPreview = true;
		added.prefab = Scene.Body(id);
		game._defaultAddOn.characters = new CharacterDef[] { game._defaultAddOn.characters[0], added };
		return added;
	}

	// The player touches the loot a frame after it appeared: the trigger message, as Unity sends it.
	public static void Pick(Game game, Loot loot) {
		Run(0.1f);
		game.player.SendMessage("OnTriggerEnter", loot.collider);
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

	// Whether the last screen drew a label, texture or button with that text or name.
	public static bool Shown(string text) {
		return GUIRecorder.entries.Exists(delegate(GUIRecorder.Entry e) { return e.text == text; });
	}
}
