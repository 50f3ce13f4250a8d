// Tasks: progress up to a task's limit makes it claimable on the task list; claiming it there
// credits its reward and raises its level.
using UnityEngine;
using Xunit;

public class TaskTests {

	[Fact]
	public void TaskAtItsLimitIsClaimedOnTheListForItsRewardAndNextLevel() {
		Game game = Harness.Start();
		Harness.Press("_comic[0]");
		// The scene's task defs: a limit of 2 and a reward of 100 coins a level.
		PlayerData data = game.playerData;
		Assert.False(data.UpdateTaskProgress(TaskType.Run));
		Assert.Equal(0, data.unclaimedTasks);
		Assert.True(data.UpdateTaskProgress(TaskType.Run));
		Assert.False(data.UpdateTaskProgress(TaskType.Run));
		Assert.Equal(1, data.unclaimedTasks);

		Harness.Press("_introTasks");
		Assert.Equal(GameState.TASKLIST, game.state);
		Assert.Equal(1, GUIRecorder.FindButton("_texButtonInactive"));
		int credits = data.credits;
		Harness.Press("_texButtonActive");
		Assert.Equal(credits + 100, data.credits);
		Assert.Equal(0, data.GetCurrentTaskProgress(TaskType.Run));
		Assert.Equal(4, data.GetCurrentTaskLimit(TaskType.Run));
		Assert.Equal(200, data.GetCurrentTaskReward(TaskType.Run));
		Assert.Equal(-1, GUIRecorder.FindButton("_texButtonActive"));
	}
}
