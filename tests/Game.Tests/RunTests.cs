// A run started from the shop's Play: the road built ahead of the runner and cleaned behind it, and
// the distance it covers scored once the tutorial is done.
using UnityEngine;
using Xunit;

public class RunTests {

	[Fact]
	public void ShopPlayRunsOnARoadBuiltAheadAndScoresDistanceAfterTheTutorial() {
		Game game = Harness.StartRun();
		Assert.Equal(GameState.RUNNING, game.state);
		Transform runner = game.player.transform.parent;
		float x = runner.position.x;
		Block[] before = Object.FindObjectsOfType<Block>();
		Harness.Run(6f);
		Assert.Equal(0f, game.player.score);

		foreach (KeyCode key in new KeyCode[] { KeyCode.LeftArrow, KeyCode.RightArrow, KeyCode.UpArrow, KeyCode.Space }) {
			Input.Press(key);
			Harness.Run(0.5f);
		}
		Harness.Run(10f);
		Assert.True(game.player.score > 0f);
		Assert.True(runner.position.x > x + 60f);
		Assert.False(before[0]);
		Block[] after = Object.FindObjectsOfType<Block>();
		Assert.True(after[after.Length - 1].transform.position.x > before[before.Length - 1].transform.position.x + 60f);
	}
}
