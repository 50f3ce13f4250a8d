/// <summary>
/// Records an achievement's type, boss and level; its id joins type and boss with an underscore, so
/// the level never changes the id.
/// </summary>
public class Achievement {
	public string id;
	public AchievementType type;
	public string bossId;
	public int level;

	public Achievement(AchievementType type, string bossId, int level) {
		this.id = Achievement.MakeId(type, bossId);
		
		this.type = type;
		this.bossId = bossId;
		this.level = level;
	}

	public static string MakeId(AchievementType type, string bossId) {
		return type + "_" + bossId;
	}
}
