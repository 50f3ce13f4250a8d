// Leaderboards: two players' scores, posted by the game at the end of a run, come back from the
// server in rank order on the uber and boss boards, a row's profile loads, and following that player
// makes a friend on the friends board until it is undone.
using UnityEngine;
using Xunit;

public class LeaderboardTests {

	[Fact]
	public void TwoPlayersScoresComeBackInRankOrderAndARowsPlayerIsFollowed() {
		Game game = Harness.Start();
		Harness.Press("_comic[0]");
		string first = game.platform.backend.PlayerProfile.id;
		Play(game, 40f);

		// The second player: another device on the same server.
		game = Harness.OtherDevice();
		Harness.Press("_comic[0]");
		string second = game.platform.backend.PlayerProfile.id;
		Assert.NotEqual(first, second);
		Assert.Equal(first, game.leaderBoards.uberScores[0].playerid);
		Play(game, 50f);

		game.ShowHighscores();
		Harness.Run(2f);
		Assert.Equal(second, game.leaderBoards.uberScores[0].playerid);
		Assert.Equal(first, game.leaderBoards.uberScores[1].playerid);
		BossData boss = game.playerData.GetBoss("boss1");
		Assert.Equal(second, boss.GetHighScore(0).playerid);
		Assert.Equal(first, boss.GetHighScore(1).playerid);
		// The first player's row, named by its score.
		Harness.Press(game.leaderBoards.uberScores[1].score.ToString());
		Assert.Equal(GameState.PROFILE, game.state);

		Harness.Press("PROFILE.Follow");
		Assert.Equal(GameState.HIGHSCORE, game.state);
		Assert.True(game.platform.backend.IsFriend(first));
		Assert.Equal(first, Assert.Single(game.leaderBoards.friendScores).playerid);
		Harness.Press(game.leaderBoards.uberScores[0].score.ToString());
		Assert.True(Harness.Shown("Following 1, 0 followers."));
		Harness.Press("_profileExit");
		Harness.Press(game.leaderBoards.uberScores[1].score.ToString());
		Assert.True(Harness.Shown("Following 0, 1 followers."));
		Harness.Press("PROFILE.Unfollow");
		Assert.False(game.platform.backend.IsFriend(first));
		Assert.Empty(game.leaderBoards.friendScores);
	}

	// A run on the first boss that scores that many knockouts and ends.
	static void Play(Game game, float knockouts) {
		Harness.Press("_texturePlay");
		Harness.Press("_shopPlay");
		game.sendScore(ScoreType.Knockout, knockouts, Vector3.zero);
		game.sendPlayerDied();
		Harness.Run(2f);
	}
}
