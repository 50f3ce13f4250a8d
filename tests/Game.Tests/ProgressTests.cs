// Progress jobs: what the player owns survives a restart, a save failing its checksum is wiped for a
// fresh start, and time loot picked up to its count makes a prize that the next intro claims.
using System;
using System.IO;
using UnityEngine;
using Xunit;

public class ProgressTests {

	[Fact]
	public void ProgressSurvivesARestartAndASaveFailingItsChecksumStartsFresh() {
		Game game = Start();
		Harness.Press("_comic[0]");
		PlayerData data = game.playerData;
		data.EarnCredits(CreditsType.Coins, 700, EarnCreditsMethod.Prize);
		data.EarnCredits(CreditsType.Dryers, 3, EarnCreditsMethod.Prize);
		data.GetBoss("boss2").unlocked = true;
		data.SetGearStock("kit_gun1", 2);
		data.character = new CharacterData(game.GetCharacter("char2"));
		Harness.Run(6f);

		data = Restart().playerData;
		Assert.Equal(GameState.INTRO, Game.inst.state);
		Assert.Equal(700, data.credits);
		Assert.Equal(8, data.keys);
		Assert.True(data.GetBoss("boss2").unlocked);
		Assert.Equal(2, data.GetGearStock("kit_gun1"));
		Assert.Equal("char2", data.character.id);

		// The save edited outside the game: its checksum no longer matches what is read.
		DataWriter forged = new DataWriter("forged", "data.bin");
		forged.SetInt(DataKey.Credits, 99999);
		forged.ChecksumSet();
		data = Restart().playerData;
		Assert.Equal(GameState.COMIC, Game.inst.state);
		Assert.Equal(0, data.credits);
		Assert.Equal(5, data.keys);
		Assert.False(data.GetBoss("boss2").unlocked);
		Assert.Equal(5, data.GetGearStock("kit_gun1"));
		Assert.Equal("char1", data.character.id);
	}

	[Fact]
	public void TimeLootPickedToItsCountMakesAPrizeThatTheNextIntroClaims() {
		Game game = Start();
		Harness.Press("_comic[0]");
		Harness.Press("_texturePlay");
		Harness.Press("_shopPlay");
		Assert.Equal(GameState.RUNNING, game.state);
		// The road's time loot touched three times: the trigger message, as Unity would send it.
		for (int i = 0; i < 3; i++) {
			GameObject loot = new GameObject("TimeLoot");
			loot.AddComponent<MeshRenderer>();
			loot.AddComponent<Loot>()._timeLootId = "loot1";
			Harness.Run(0.1f);
			game.player.OnTriggerEnter(loot.AddComponent<BoxCollider>());
		}
		int credits = game.playerData.credits;
		int keys = game.playerData.keys;

		Harness.Press("_hudPauseButton");
		Harness.Press("_pauseExit");
		Assert.Equal(GameState.CUTSCENE, game.state);
		Assert.Equal(keys + 2, game.playerData.keys);
		int coins = game.playerData.credits - credits;
		Assert.True(coins >= 100 && coins < 200 && coins % 10 == 0);
		Assert.Contains(GUIRecorder.entries, e => e.text == coins.ToString());
		Harness.Press("_prizeNext");
		Assert.Equal(GameState.INTRO, game.state);
	}

	// The host's scene with what these jobs need beside it: a second character, and a prize that
	// loot1 hands out after three pick-ups.
	static Game Start() {
		PlayerLoop.Reset();
		Application.persistentDataPath = Path.Combine(Path.GetTempPath(), "soak-tests-" + Guid.NewGuid().ToString("N"));
		GSServer.Reset();
		return Restart();
	}

	static Game Restart() {
		if (Game.inst != null) {
			PlayerLoop.Quit();
		}
		PlayerLoop.Reset();
		Game game = Scene.Build();
		AddOnContent content = game._defaultAddOn;
		CharacterDef runner = new CharacterDef();
		runner.id = "char2";
		runner.isInPreview = true;
		GameObject body = GameObject.CreatePrefab("char2");
		body.AddComponent<SkinnedMeshRenderer>().rootBone = body.transform;
		runner.prefab = body.transform;
		content.characters = new CharacterDef[] { content.characters[0], runner };
		PrizeDef prize = new PrizeDef();
		prize.id = "prize1";
		prize.chance = 100;
		prize.coinsMin = 100;
		prize.coinsMax = 200;
		prize.coinsStep = 10;
		prize.keysMin = 2;
		prize.keysMax = 3;
		prize.celebrationPrefab = GameObject.CreatePrefab("celebration").transform;
		content.timeLoot[0].countNeeded = 3;
		content.timeLoot[0].prizes = new PrizeDef[] { prize };
		Harness.Run(3f);
		return game;
	}
}
