// The boss: its arrival and defeat, and the reward for picking all of its crowns.
using System.Collections.Generic;
using UnityEngine;
using Xunit;

public class BossTests {

	[Fact]
	public void BossFallsToUnlockTheNextAndAllCrownsShowTheirReward() {
		// The add-on content also holds the kit that picking all of the first boss's crowns unlocks.
		Harness.Start();
		PlayerLoop.Reset();
		Game game = Scene.Build();
		KitDef reward = new KitDef();
		reward.id = reward.name = "kit_crowns";
		reward.unlockMethod = UnlockMethod.PickAllBossCrowns;
		reward.unlockerId = "boss1";
		reward.isInPreview = true;
		List<KitDef> kits = new List<KitDef>(game._defaultAddOn.kits);
		kits.Add(reward);
		game._defaultAddOn.kits = kits.ToArray();
		Harness.Run(3f);
		GameOverTests.Play();

		// The boss comes out of the pool ahead of the player: boss mode shows its health bar.
		Assert.False(GameOverTests.Shown("_hudBossHpFrame"));
		GameObject prefab = GameObject.CreatePrefab("Boss");
		prefab.AddComponent<Enemy>()._boss = true;
		prefab.transform.position = game.player.transform.position + 10 * Vector3.right;
		Enemy boss = new ObjectPool<Enemy>(prefab.GetComponent<Enemy>()).Instantiate();
		Harness.Run(2f);
		Assert.True(GameOverTests.Shown("_hudBossHpFrame"));
		// The player lands on it.
		boss.transform.position = game.player.transform.position + Vector3.down;
		GameOverTests.Hit(game, boss.gameObject);
		Assert.Equal(GameState.BOSSDEFEATED, game.state);
		Assert.True(GameOverTests.Shown("BOSSDEFEATED.unlocked"));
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
		Assert.True(GameOverTests.Shown("kit_crowns"));
		Assert.True(reward.unlocked);
	}
}
