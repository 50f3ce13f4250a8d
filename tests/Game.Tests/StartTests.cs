// The start: the host's scene booted through the frame loop, first run and second run.
using UnityEngine;
using Xunit;

public class StartTests {

	[Fact]
	public void FirstRunShowsTheComicLoggedInByDeviceThenTheIntroAfterARestart() {
		Game game = Harness.Start();
		Assert.Equal(GameState.COMIC, game.state);
		Assert.Equal(AuthenticationStatus.Anonymous, game.platform.backend.authenticationStatus);
		Assert.False(string.IsNullOrEmpty(game.platform.backend.PlayerProfile.id));

		Harness.Press("_comic[0]");
		Assert.Equal(GameState.INTRO, game.state);
		game.playerData.EarnCredits(CreditsType.Coins, 250, EarnCreditsMethod.Prize);
		int credits = game.playerData.credits;
		Harness.Run(6f);

		game = Harness.Restart();
		Assert.Equal(GameState.INTRO, game.state);
		Assert.Equal(credits, game.playerData.credits);
	}
}
