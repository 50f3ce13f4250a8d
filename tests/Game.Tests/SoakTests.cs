// A run's jobs: soaking enemies, picking up loot, the kits and the supply drone. A run starts from the
// shop's Play; where a job begins with a collision or trigger, the test calls that message on the
// real components, as Unity would, and the game's own code does the rest.
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;
using Xunit;

/// <summary>
/// Runs scoring, loot, kit and drone jobs with a few helpers. NewEnemy and NewExplosion build bare
/// objects, Hurt sends damage as a trigger, and PressKit presses a HUD kit slot by its index after
/// the pause button. Session reads the player's private GameSession so the tests can check health
/// and water. Each test starts its own game through Harness and checks the player's counters,
/// playerData's stock and credits, or the score events seen through onScore.
/// </summary>
public class SoakTests {

	[Fact]
	public void DropsAndExplosionsSoakEnemiesDoubleSoakJumpSoakKnockOutAndAStreakScores() {
		Game game = Harness.StartRun();
		List<ScoreType> scores = new List<ScoreType>();
		float streak = 0;
		game.onScore += delegate(ScoreType type, float modifier, Vector3 pt) {
			// Distance and pickup scores are left out, so the list holds only the hit scores in
			// order. The streak's modifier is kept as its count.
			if (type != ScoreType.Distance && type != ScoreType.Pickup) {
				scores.Add(type);
			}
			if (type == ScoreType.Streak) {
				streak = modifier;
			}
		};
		Vector3 ahead = game.player.transform.position + new Vector3(5, 0, 0);

		// The player's water gun: its drop hits two enemies in one frame, a soak, then a double soak.
		PressKit(KitCat.OFFENCE);
		Drop drop = Object.FindObjectOfType<Drop>();
		// Both enemies take the same drop with no frame run between them, which the test expects
		// to score a soak and then a double soak.
		NewEnemy(ahead).SendMessage("OnTriggerEnter", drop.collider);
		NewEnemy(ahead).SendMessage("OnTriggerEnter", drop.collider);
		Harness.Run(0.5f);

		// The player's balloon, thrown in a jump, bursts on an enemy: a jump soak.
		Enemy enemy = NewEnemy(ahead);
		WaterBalloon thrown = game.player.GetComponent<PlayerController>()._waterBalloon;
		// The thrown balloon is given a trigger Explosion prefab to burst into. An instance is
		// then taken from the cache, owned by the player and marked as a jump shot.
		GameObject burst = GameObject.CreatePrefab("Explosion");
		burst.AddComponent<SphereCollider>().isTrigger = true;
		thrown._explosion = burst.AddComponent<Explosion>();
		WaterBalloon balloon = WaterBalloon.cache.Instantiate(thrown);
		balloon.owner = game.player.gameObject;
		balloon.jumpShot = true;
		balloon.transform.position = ahead;
		// The collision with the enemy's collider bursts the balloon. A tenth of a second later
		// its explosion exists, and its trigger is sent to the enemy.
		Collision hit = new Collision();
		hit.collider = enemy.collider;
		balloon.SendMessage("OnCollisionEnter", hit);
		Harness.Run(0.1f);
		enemy.SendMessage("OnTriggerEnter", Object.FindObjectOfType<Explosion>().collider);
		Harness.Run(0.5f);

		// The runner lands on an enemy: a knockout.
		game.player.SendMessage("OnTriggerEnter", NewEnemy(game.player.transform.position + new Vector3(0, -0.6f, 0)).collider);
		// Frames run after the knockout so that the streak score, counting the four hits, is
		// reported.
		Harness.Run(3.5f);

		Assert.Equal(new ScoreType[] { ScoreType.Soaked, ScoreType.DoubleSoaked, ScoreType.JumpSoak, ScoreType.Knockout, ScoreType.Streak }, scores);
		Assert.Equal(4, streak);
	}

	[Fact]
	public void LootAddsCoinsTimesTheMultiplierBankedOnRelaunchBalloonsWaterHealthAndKeys() {
		Game game = Harness.StartRun();
		GameSession session = Session(game);
		// With a multiplier of 2, the loot's 2 credits count as 4 in the run. They reach
		// playerData only when the run is left through the pause menu.
		game.playerData.coinMultiplier = 2;
		int credits = game.playerData.credits, keys = game.playerData.keys;
		Input.Press(KeyCode.Space);
		Harness.Run(0.5f);
		Hurt(game, 30);
		// One thrown balloon leaves 4, and 30 damage leaves 70 health.
		Assert.Equal(4, game.player.balloons);
		Assert.Equal(70, session.hp);

		Loot loot = Scene.NewLoot(new GameObject("Loot"));
		loot._credits = 2;
		loot._balloons = 3;
		loot._waterRefill = 20;
		loot._health = 10;
		loot._keys = 2;
		Harness.Pick(game, loot);
		Assert.Equal(4, game.player.credits);
		// Balloons end at 5, not 4 + 3. Health goes from 70 + 10 to 80, and keys go straight to
		// playerData.
		Assert.Equal(5, game.player.balloons);
		Assert.Equal(20, session.water);
		Assert.Equal(80, session.hp);
		Assert.Equal(keys + 2, game.playerData.keys);

		Harness.Press("_hudPauseButton");
		Harness.Press("_pauseExit");
		Assert.Equal(credits + 4, game.playerData.credits);
	}

	[Fact]
	public void OnceTheBossesCoinsForTheDayArePickedNoCoinComesTillTheNextDay() {
		Game game = Harness.StartRun();
		game.currentBoss.coinsAvailable = 3;
		Loot coin = Scene.NewLoot(new GameObject("Coin"));
		coin._credits = 3;
		Harness.Pick(game, coin);
		// The coin takes all 3 of the boss's coins left for the day.
		Assert.Equal(0, game.currentBoss.coinsAvailable);

		// A coin an enemy drops now is not spawned.
		SpawnSet drops = new SpawnSet();
		drops.spawns = new SpawnChance[] { new SpawnChance() };
		drops.spawns[0].prefab = Scene.NewLoot(GameObject.CreatePrefab("Coin")).gameObject;
		drops.spawns[0].prefab.GetComponent<Loot>()._credits = 1;
		// A coin spawned from a drop set while no coins are left is inactive a frame later.
		Transform dropped = drops.spawn(game.player.transform, null, 3, 10, drops.spawns[0]);
		Harness.Run(0.1f);
		Assert.False(dropped.gameObject.activeSelf);

		// Moving today on by one day refills coinsAvailable to the boss definition's maxCoins.
		game.today = game.today.AddDays(1);
		Assert.Equal(game.GetBossDef(game.currentBoss.id).maxCoins, game.currentBoss.coinsAvailable);
	}

	[Fact]
	public void AKitTakesStockRefusesASecondOfItsKindReloadsAndFreesItsSlotWhenItRunsOut() {
		Game game = Harness.StartRun();
		GameSession session = Session(game);
		KitDef gun = game.GetKit("kit_gun1");
		// The first press takes one gun from stock (stock 4) and starts it spraying. A second
		// press while it is active takes no stock and keeps the same deactivator.
		PressKit(KitCat.OFFENCE);
		KitDeactivator active = game.offenceKitDeactivator;
		Assert.Equal(4, game.playerData.GetGearStock("kit_gun1"));
		Assert.Same(gun, game.activatedOffenceKit);
		Assert.True(active.GetComponentInChildren<WaterCannon>().isSpraying);

		PressKit(KitCat.OFFENCE);
		Assert.Equal(4, game.playerData.GetGearStock("kit_gun1"));
		Assert.Same(active, game.offenceKitDeactivator);

		Loot reload = Scene.NewLoot(new GameObject("Reload"));
		reload._kitId = "kit_gun1";
		Harness.Run(0.1f);
		int water = session.water;
		// Reload loot for the active kit adds the kit's initValue to the water.
		game.player.SendMessage("OnTriggerEnter", reload.collider);
		Assert.Equal(water + (int)gun.initValue, session.water);

		// After 12 seconds the water is used up and the kit is cleared. A new press then takes
		// another gun from stock, 4 to 3.
		Harness.Run(12f);
		Assert.Equal(0, session.water);
		Assert.Null(game.activatedOffenceKit);
		PressKit(KitCat.OFFENCE);
		Assert.Equal(3, game.playerData.GetGearStock("kit_gun1"));
		Assert.Same(gun, game.activatedOffenceKit);
	}

	[Fact]
	public void AWaterGunHoldsItsWaterWhileTheGameIsPaused() {
		Game game = Harness.StartRun();
		GameSession session = Session(game);
		PressKit(KitCat.OFFENCE);
		Harness.Press("_hudPauseButton");
		int water = session.water;
		Harness.Run(12f);
		Assert.Equal(water, session.water);
		Assert.NotNull(game.activatedOffenceKit);
	}

	[Fact]
	public void AHealAfterAHitRestoresHealthAtOnceAndHealsTheNextHitToo() {
		Game game = Harness.StartRun();
		GameSession session = Session(game);
		int stock = game.playerData.GetGearStock("kit_heal1");
		Harness.Run(game._startImmortality);
		for (int i = 1; i <= 2; i++) {
			Hurt(game, 60);
			float hp = session.hp;
			// Each heal adds initValue to health within the press and leaves no defence kit
			// active. It also takes one from stock, so after the second pass the stock is two
			// lower.
			PressKit(KitCat.DEFENCE);
			Assert.Equal(hp + (int)game.GetKit("kit_heal1").initValue, session.hp);
			Assert.Null(game.activatedDefenceKit);
			Assert.Equal(stock - i, game.playerData.GetGearStock("kit_heal1"));
		}
	}

	[Fact]
	public void TheDroneKitAndRunningOutOfBalloonsBringSupplyDrones() {
		Game game = Harness.StartRun();
		KitDef kit = game.GetKit("kit_bloon1");
		PressKit(KitCat.DRONE);
		SupplyDrone sent = Object.FindObjectOfType<SupplyDrone>();
		// The drone sent by the kit carries loot holding the kit's initValue in balloons. OnDone
		// is expected to remove it, since the later check finds no drone.
		Assert.Equal((int)kit.initValue, sent._suppliesAttachmentPt.GetComponentInChildren<Loot>()._balloons);
		sent.SendMessage("OnDone");
		Harness.Run(0.1f);

		// Space is pressed once for each balloon held, until the count reaches 0.
		for (int i = game.player.balloons; i > 0; i--) {
			Input.Press(KeyCode.Space);
			Harness.Run(0.4f);
		}
		Assert.Equal(0, game.player.balloons);
		Assert.Null(Object.FindObjectOfType<SupplyDrone>());

		// With no balloons left, a drone comes after droneDelayBase seconds carrying
		// droneDefaultAmount balloons. The player gets them on touching the dropped loot.
		Harness.Run(game.droneDelayBase);
		sent = Object.FindObjectOfType<SupplyDrone>();
		Loot supplies = sent._suppliesAttachmentPt.GetComponentInChildren<Loot>();
		Assert.Equal(game.droneDefaultAmount, supplies._balloons);
		sent.SendMessage("OnDrop");
		game.player.SendMessage("OnTriggerEnter", supplies.collider);
		Assert.Equal(game.droneDefaultAmount, game.player.balloons);
	}

	[Fact]
	public void EnemiesTakeASoakWithNoBossAndUnderABossListingFewerModesThanThereAre() {
		Game game = Harness.Start();
		Enemy enemy = NewEnemy(Vector3.zero);
		// With no run started and no boss chosen, the enemy still takes hits.
		enemy.SendMessage("OnTriggerEnter", NewExplosion(Vector3.zero).collider);
		Assert.True(enemy.hits > 0);

		// The boss's modifiers as loaded with one entry: the modes past it count as 1.
		BossDef boss = game.GetBossDef("boss1");
		boss.enemyHpModifiers = new float[] { 2 };
		boss.OnAfterDeserialize();
		Harness.Press("_comic[0]");
		Harness.Press("_texturePlay");
		Harness.Press("_shopPlay");
		// As after two bosses beaten in this run.
		game.mode = GameMode.HARD;
		enemy = NewEnemy(Vector3.zero);
		Explosion explosion = NewExplosion(Vector3.zero);
		enemy.SendMessage("OnTriggerEnter", explosion.collider);
		// The HARD entry is read from the array as OnAfterDeserialize left it.
		Assert.Equal(explosion.damage / boss.enemyHpModifiers[(int)game.mode], enemy.hits);
	}

	[Fact]
	public void AnEnemyOnTheMoveForSecondsIsStunnedByFourDropsInARow() {
		Game game = Harness.StartRun();
		GameObject prefab = GameObject.CreatePrefab("Runner");
		prefab.AddComponent<BoxCollider>();
		prefab.AddComponent<Rigidbody>();
		Animation anim = prefab.AddComponent<Animation>();
		prefab.AddComponent<Enemy>()._initialSpeed = 1;
		prefab.transform.position = game.player.transform.position + new Vector3(5, 0, 0);
		Enemy enemy = new ObjectPool<Enemy>(prefab.GetComponent<Enemy>()).Instantiate();
		// The pooled enemy moves at speed 1 for five seconds. Then four triggers from one drop,
		// all sent in the same frame, must start its stun animation.
		Harness.Run(5f);
		PressKit(KitCat.OFFENCE);
		Drop drop = Object.FindObjectOfType<Drop>();
		for (int i = 0; i < 4; i++) {
			enemy.SendMessage("OnTriggerEnter", drop.collider);
		}
		Assert.True(enemy.GetComponent<Animation>().IsPlaying(enemy._animStun));
	}

	[Fact]
	public void ADestructibleTakesWaterFromItsHitLayersOnly() {
		Harness.Start();
		GameObject go = new GameObject("Hydrant");
		go.AddComponent<BoxCollider>();
		go.AddComponent<Rigidbody>();
		WaterDestructible target = go.AddComponent<WaterDestructible>();
		// Only layer 4 is in the mask, so the drop counts while on layer 4 and not after moving to
		// layer 0. _life is expected to end at 9.
		target._hitLayers = 1 << 4;
		Harness.Run(0.1f);
		GameObject water = new GameObject("Drop");
		water.AddComponent<SphereCollider>();
		water.AddComponent<Drop>();
		water.layer = 4;
		go.SendMessage("OnTriggerEnter", water.GetComponent<Collider>());
		water.layer = 0;
		go.SendMessage("OnTriggerEnter", water.GetComponent<Collider>());
		Assert.Equal(9, target._life);
	}

	[Fact]
	public void TheRunnersPartsReenabledAnswerAKitOnce() {
		Game game = Harness.StartRun();
		GameSession session = Session(game);
		foreach (Behaviour part in new Behaviour[] { game.player, game.player.GetComponent<PlayerController>(), Object.FindObjectOfType<SupplyDroneLauncher>() }) {
			part.enabled = false;
			part.enabled = true;
		}
		// Each part has been disabled and enabled again. One kit press must then add initValue to
		// the water once and send one drone; a part answering twice would double either.
		int water = session.water;
		GUIRecorder.Press(GUIRecorder.FindButton("_hudPauseButton") + 1 + (int)KitCat.OFFENCE);
		PlayerLoop.RunFrame();
		Assert.Equal(water + (int)game.GetKit("kit_gun1").initValue, session.water);
		PressKit(KitCat.DRONE);
		Assert.Single(Object.FindObjectsOfType<SupplyDrone>());
	}

	// The player's health, water and balloons in this life.
	static GameSession Session(Game game) {
		// _session is private on PlayerBody, so reflection reads it from the live player.
		return (GameSession)typeof(PlayerBody).GetField("_session", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(game.player);
	}

	static void Hurt(Game game, int damage) {
		// The damage is sent as the trigger message a touching hurting object would produce.
		HurtPlayer hurt = new GameObject("Hurt").AddComponent<HurtPlayer>();
		hurt.gameObject.AddComponent<BoxCollider>();
		hurt._damage = damage;
		game.player.SendMessage("OnTriggerEnter", hurt.collider);
	}

	// The HUD draws a button for each kit slot, in KitCat order after the pause button, named by its stock.
	static void PressKit(KitCat category) {
		// The index is the pause button's index + 1 + the category's value, so a category of value
		// 0 is the button right after the pause button.
		GUIRecorder.Press(GUIRecorder.FindButton("_hudPauseButton") + 1 + (int)category);
		Harness.Run(0.1f);
	}

	static Explosion NewExplosion(Vector3 at) {
		GameObject go = new GameObject("Explosion");
		go.transform.position = at;
		go.AddComponent<SphereCollider>();
		Explosion explosion = go.AddComponent<Explosion>();
		// A frame runs so the new explosion has started before its collider is sent.
		Harness.Run(0.1f);
		return explosion;
	}

	static Enemy NewEnemy(Vector3 at) {
		GameObject go = new GameObject("Enemy");
		go.transform.position = at;
		go.AddComponent<BoxCollider>();
		go.AddComponent<Rigidbody>();
		Enemy enemy = go.AddComponent<Enemy>();
		enemy._hp = 0.5f;
		return enemy;
	}
}
