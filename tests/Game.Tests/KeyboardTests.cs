// The keyboard scheme: arrows steer and jump and Space throws while running, the HUD's pause button
// pauses and Escape resumes; Escape leads back from the menus to the intro, and there asks to quit.
using UnityEngine;
using Xunit;

public class KeyboardTests {

	[Fact]
	public void KeysSteerJumpAndThrowThePauseButtonPausesAndEscapeResumes() {
		Game game = Harness.StartRun();
		Assert.Equal(ControlScheme.KEYBOARD, game.playerData.controlScheme);
		Transform body = game.player.transform;
		Press(KeyCode.LeftArrow);
		float z = body.position.z;
		Assert.True(z > 0.1f);
		Press(KeyCode.RightArrow);
		Assert.True(body.position.z < z - 0.1f);

		Input.Press(KeyCode.UpArrow);
		PlayerLoop.RunFrame();
		Assert.True(body.position.y > 0.5f);
		Press(KeyCode.Space);
		Assert.Equal(game.playerData.character.maxBalloons - 1, game.player.balloons);
		Assert.Single(Object.FindObjectsOfType<WaterBalloon>());

		Harness.Press("_hudPauseButton");
		Assert.Equal(GameState.PAUSE, game.state);
		Press(KeyCode.Escape);
		Assert.Equal(GameState.RUNNING, game.state);
	}

	[Fact]
	public void EscapeLeadsFromTheMenusToTheIntroWhereItAsksToQuit() {
		Game game = Harness.Start();
		Harness.Press("_comic[0]");
		foreach (string menu in new string[] { "_introShop", "_introSettings", "_introPromo", "_introTasks" }) {
			Harness.Press(menu);
			Assert.NotEqual(GameState.INTRO, game.state);
			Press(KeyCode.Escape);
			if (game.state == GameState.APPSTORE_PROMO) {
				// On a desktop the intro now and then gives way to the app store's promotion.
				Harness.Press("_appstorePromoNext");
			}
			Assert.Equal(GameState.INTRO, game.state);
		}
		// The desktop draws no button to the high scores.
		game.ShowHighscores();
		Harness.Run(1f);
		Assert.Equal(GameState.HIGHSCORE, game.state);
		Press(KeyCode.Escape);
		Assert.Equal(GameState.INTRO, game.state);

		Press(KeyCode.Escape);
		Assert.Equal(GameState.MESSAGE, game.state);
		Press(KeyCode.Escape);
		Assert.Equal(GameState.INTRO, game.state);
		Press(KeyCode.Escape);
		Harness.Press("QUIT.Yes");
		Assert.True(Application.quitRequested);
	}

	static void Press(KeyCode key) {
		Input.Press(key);
		Harness.Run(1f);
	}
}
