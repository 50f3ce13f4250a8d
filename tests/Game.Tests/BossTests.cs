// The boss: its arrival and defeat, and the reward for picking all of its crowns.
using System.Collections.Generic;
using UnityEngine;
using Xunit;

public class BossTests {

	[Fact]
	public void BossFallsToUnlockTheNextAndAllCrownsShowTheirReward() {
		// The add-on content also holds the kit that picking all of the first boss's crowns unlocks.
		KitDef reward = Scene.Kit("kit_crowns", KitType.Shield, KitCat.DEFENCE);
		reward.unlockMethod = UnlockMethod.PickAllBossCrowns;
		reward.unlockerId = "boss1";
		Game game = Harness.StartRun(delegate(Game g) {
			List<KitDef> kits = new List<KitDef>(g._defaultAddOn.kits);
			kits.Add(reward);
			g._defaultAddOn.kits = kits.ToArray();
		});

		// The boss comes out of the pool ahead of the player: boss mode shows its health bar.
		Assert.False(Harness.Shown("_hudBossHpFrame"));
		GameObject prefab = GameObject.CreatePrefab("Boss");
		prefab.AddComponent<Enemy>()._boss = true;
		prefab.transform.position = game.player.transform.position + 10 * Vector3.right;
		Enemy boss = new ObjectPool<Enemy>(prefab.GetComponent<Enemy>()).Instantiate();
		Harness.Run(2f);
		Assert.True(Harness.Shown("_hudBossHpFrame"));
		// The player lands on it.
		boss.transform.position = game.player.transform.position + Vector3.down;
		GameOverTests.Hit(game, boss.gameObject);
		Assert.Equal(GameState.BOSSDEFEATED, game.state);
		Assert.True(Harness.Shown("BOSSDEFEATED.unlocked"));
		Assert.True(game.playerData.GetBoss("boss2").unlocked);
		Assert.Equal(GameMode.NORMAL, game.mode);
		Assert.Equal(1, game.currentBoss.killed);
		Harness.Press("_bossDefeatedNext");
		Assert.Equal(GameState.RUNNING, game.state);

		// The boss comes again in the same run and falls again: one more kill for its level.
		boss = new ObjectPool<Enemy>(prefab.GetComponent<Enemy>()).Instantiate();
		Harness.Run(2f);
		boss.transform.position = game.player.transform.position + Vector3.down;
		GameOverTests.Hit(game, boss.gameObject);
		Assert.Equal(GameState.BOSSDEFEATED, game.state);
		Assert.Equal(2, game.currentBoss.killed);
		Harness.Press("_bossDefeatedNext");

		for (int i = 0; i < 6; i++) {
			Loot crown = Scene.NewLoot(new GameObject("Crown"));
			crown._crownIndex = i;
			Harness.Pick(game, crown);
		}
		Harness.Press("_hudPauseButton");
		Harness.Press("_pauseExit");
		Assert.Equal(GameState.CROWNSCOLLECTED, game.state);
		Assert.True(Harness.Shown("kit_crowns"));
		Assert.True(reward.unlocked);
	}
}
