// Progress jobs: what the player owns survives a restart, a save failing its checksum is wiped for a
// fresh start, and time loot picked up to its count makes a prize that the next intro claims.
using System;
using UnityEngine;
using Xunit;

public class ProgressTests {

	[Fact]
	public void ProgressSurvivesARestartAndASaveFailingItsChecksumStartsFresh() {
		Game game = Harness.Start(Content);
		Harness.Press("_comic[0]");
		PlayerData data = game.playerData;
		data.EarnCredits(CreditsType.Coins, 700, EarnCreditsMethod.Prize);
		data.EarnCredits(CreditsType.Dryers, 3, EarnCreditsMethod.Prize);
		data.GetBoss("boss2").unlocked = true;
		data.SetGearStock("kit_gun1", 2);
		data.character = new CharacterData(game.GetCharacter("char2"));
		Harness.Run(6f);

		data = Harness.Restart(Content).playerData;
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
		data = Harness.Restart(Content).playerData;
		Assert.Equal(GameState.COMIC, Game.inst.state);
		Assert.Equal(0, data.credits);
		Assert.Equal(5, data.keys);
		Assert.False(data.GetBoss("boss2").unlocked);
		Assert.Equal(5, data.GetGearStock("kit_gun1"));
		Assert.Equal("char1", data.character.id);
	}

	[Fact]
	public void TimeLootPickedToItsCountMakesAPrizeThatTheNextIntroClaims() {
		Game game = Harness.StartRun(Content);
		// The road's time loot touched three times.
		for (int i = 0; i < 3; i++) {
			Loot loot = Scene.NewLoot(new GameObject("TimeLoot"));
			loot._timeLootId = "loot1";
			Harness.Pick(game, loot);
		}
		int credits = game.playerData.credits;
		int keys = game.playerData.keys;

		Harness.Press("_hudPauseButton");
		Harness.Press("_pauseExit");
		Assert.Equal(GameState.CUTSCENE, game.state);
		Assert.Equal(keys + 2, game.playerData.keys);
		int coins = game.playerData.credits - credits;
		Assert.True(coins >= 100 && coins <= 200 && coins % 10 == 0);
		Assert.True(Harness.Shown(coins.ToString()));
		Harness.Press("_prizeNext");
		Assert.Equal(GameState.INTRO, game.state);
	}

	// What these jobs need beside the host's content: a second character, and a prize that
	// loot1 hands out after three pick-ups.
	[Fact]
	public void TimeLootCountsHoldUntilTheirResetDayComes() {
		Game game = Harness.Start();
		BossData boss = game.playerData.GetBoss("boss1");
		TimeLootDef weekly = Loot("sundays", TimeLootReset.Sundays, 3);
		TimeLootDef daily = Loot("daily", TimeLootReset.Daily, 3);
		TimeLootDef week = Loot("week", TimeLootReset.Weekly, 3);
		TimeLootDef weekdays = Loot("weekdays", TimeLootReset.Weekdays, 3);
		// A loot of one pick a day: its first pick makes a prize.
		TimeLootDef once = Loot("once", TimeLootReset.Daily, 1);
		once.prizes = new PrizeDef[] { new PrizeDef() };
		once.prizes[0].id = "prize";
		once.prizes[0].chance = 100;
		// Picked on Tuesday and Wednesday 15 and 16 December 2026.
		foreach (DateTime day in new DateTime[] { new DateTime(2026, 12, 15, 10, 0, 0), new DateTime(2026, 12, 16, 10, 0, 0) }) {
			game.today = day;
			boss.BumpTimeLootCount(day, weekly);
			boss.BumpTimeLootCount(day, daily);
			boss.BumpTimeLootCount(day, week);
			boss.BumpTimeLootCount(day, weekdays);
			boss.BumpTimeLootCount(day, once);
			Assert.Same(once.prizes[0], boss.ClaimTimeLootPrize(day, once));
		}
		Assert.Equal(1, boss.GetTimeLootCount(daily));
		game.today = new DateTime(2026, 12, 19, 23, 0, 0);
		Assert.Equal(2, boss.GetTimeLootCount(weekly));
		Assert.Equal(0, boss.GetTimeLootCount(daily));
		Assert.Equal(2, boss.GetTimeLootCount(week));
		// The picks start over on Sunday the 20th for Sundays, on Monday the 21st for weekdays, and seven
		// days on from the first pick for a week.
		game.today = new DateTime(2026, 12, 20, 1, 0, 0);
		Assert.Equal(0, boss.GetTimeLootCount(weekly));
		game.today = new DateTime(2026, 12, 21, 1, 0, 0);
		Assert.Equal(0, boss.GetTimeLootCount(weekly));
		Assert.Equal(0, boss.GetTimeLootCount(weekdays));
		game.today = new DateTime(2026, 12, 22, 11, 0, 0);
		Assert.Equal(0, boss.GetTimeLootCount(week));
	}

	static TimeLootDef Loot(string id, TimeLootReset resets, int countNeeded) {
		TimeLootDef def = new TimeLootDef();
		def.id = id;
		def.resets = resets;
		def.countNeeded = countNeeded;
		return def;
	}

	static void Content(Game game) {
		AddOnContent content = game._defaultAddOn;
		Harness.AddCharacter(game, "char2");
		PrizeDef prize = new PrizeDef();
		prize.id = "prize1";
		prize.chance = 100;
		prize.coinsMin = 100;
		prize.coinsMax = 200;
		prize.coinsStep = 10;
		prize.keysMin = 2;
		prize.keysMax = 2;
		prize.celebrationPrefab = GameObject.CreatePrefab("celebration").transform;
		content.timeLoot[0].countNeeded = 3;
		content.timeLoot[0].prizes = new PrizeDef[] { prize };
	}
}
