// The boss: its arrival and defeat, and the reward for picking all of its crowns.
using System.Collections.Generic;
using UnityEngine;
using Xunit;

public class BossTests {

	[Fact]
	public void BossFallsToUnlockTheNextAndAllCrownsShowTheirReward() {
		// The add-on content also holds the kit that picking all of the first boss's crowns unlocks.
		KitDef reward = new KitDef();
		reward.id = reward.name = "kit_crowns";
		reward.unlockMethod = UnlockMethod.PickAllBossCrowns;
		reward.unlockerId = "boss1";
		reward.isInPreview = true;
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
		Harness.Press("_bossDefeatedNext");
		Assert.Equal(GameState.RUNNING, game.state);

		List<Collider> crowns = new List<Collider>();
		for (int i = 0; i < 6; i++) {
			Loot crown = new GameObject("Crown").AddComponent<Loot>();
			crown._crownIndex = i;
			crown.gameObject.AddComponent<MeshRenderer>();
			crowns.Add(crown.gameObject.AddComponent<BoxCollider>());
		}
		Harness.Run(1f);
		foreach (Collider crown in crowns) {
			game.player.OnTriggerEnter(crown);
		}
		Harness.Press("_hudPauseButton");
		Harness.Press("_pauseExit");
		Assert.Equal(GameState.CROWNSCOLLECTED, game.state);
		Assert.True(Harness.Shown("kit_crowns"));
		Assert.True(reward.unlocked);
	}
}
