// Game over: the player's death by a hurting object's trigger, the scores it registers, and the
// continues that the game over screen offers.
using System;
using UnityEngine;
using Xunit;

public class GameOverTests {

	[Fact]
	public void DeathShowsGameOverAndRegistersTheBossAndUberScores() {
		Game game = Harness.StartRun();
		// The player lands on an enemy (a knockout scores), then runs into a car.
		GameObject duck = new GameObject("Enemy");
		duck.AddComponent<Enemy>();
		duck.transform.position = game.player.transform.position + Vector3.down;
		Hit(game, duck);
		Hit(game, Hurting());

		Assert.Equal(GameState.GAME_OVER, game.state);
		Assert.True(Harness.Shown("GAME_OVER.New_Highscore!"));
		int score = game.currentBoss.localHighScore.score;
		Assert.True(score > 0);
		Assert.Equal(score, Board("ScoreByBoss.BossId.boss1"));
		Assert.Equal(score, Board("UberScore"));
	}

	[Fact]
	public void ContinuesSpendDryersAtADoublingCostThenOfferTheCheapestKeyPack() {
		Game game = Harness.StartRun();
		Hit(game, Hurting());
		// No ad can be shown, so the free continue stays off the screen and the first continue costs a dryer.
		Assert.False(Harness.Shown("_gameOverContinueFree"));
		Assert.True(Harness.Shown("1 (5 left)"));
		Harness.Press("GAME_OVER.Dry_Me");
		Assert.Equal(GameState.RUNNING, game.state);
		Assert.Equal(4, game.playerData.keys);

		Hit(game, Hurting());
		Assert.True(Harness.Shown("2 (4 left)"));
		Harness.Press("GAME_OVER.Dry_Me");
		Assert.Equal(GameState.RUNNING, game.state);
		Assert.Equal(2, game.playerData.keys);

		Hit(game, Hurting());
		Assert.True(Harness.Shown("€1"));
		PaymentSupportStore.paid = true;
		Harness.Press("15 Dryers");
		Assert.Equal(17, game.playerData.keys);
		Assert.True(Harness.Shown("4 (17 left)"));
	}

	// A car: it kills the player at once.
	static GameObject Hurting() {
		GameObject car = new GameObject("Car");
		car.AddComponent<HurtPlayer>()._instaDeath = true;
		return car;
	}

	// The thing's collider meets the player's, as Unity reports it; then the screen settles.
	internal static void Hit(Game game, GameObject thing) {
		game.player.OnTriggerEnter(thing.AddComponent<BoxCollider>());
		Harness.Run(4f);
	}

	static int Board(string board) {
		return Convert.ToInt32(GSServer.boards[board][GSServer.userId]["Score"]);
	}
}
