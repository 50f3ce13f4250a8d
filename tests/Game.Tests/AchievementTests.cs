// Achievements: a value detected on a boss, over that boss's thresholds, awards the level once and
// is recorded in the player's profile.
using Xunit;

public class AchievementTests {

	[Fact]
	public void DetectedValueOverABossThresholdAwardsTheLevelOnceInTheProfile() {
		Game game = Harness.Start();
		Harness.Press("_comic[0]");
		// Marksman's thresholds on a boss: 5, 10, 18.
		game.sendAchievementDetected(AchievementType.Marksman, "boss1", 12f);
		game.sendAchievementDetected(AchievementType.Marksman, "boss1", 12f);
		Assert.Equal(2, game.platform.backend.PlayerProfile.GetAchievement(AchievementType.Marksman, "boss1").level);
		Assert.Equal(1, game.playerData.unreadAchievements);
		Harness.Run(5f);

		game = Harness.Restart();
		Assert.Equal(2, game.platform.backend.PlayerProfile.GetAchievement(AchievementType.Marksman, "boss1").level);
	}
}
