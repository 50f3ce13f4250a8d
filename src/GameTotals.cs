/*
 * Totals of one game, kept over continues: what the player did, picked up and scored, and what the
 * next continue costs in dryers (1 at the start, free after an ad, then doubling). Reset starts a
 * new game.
 */
public class GameTotals {
	public int jumps;
	public int throws;
	public int waterUsed;
	public int pickedCoins;
	public int bossKills;
	public int killedEnemies;
	public int continueCost = 1;
	public float score;
	public float coveredDistance;

	public void Reset() {
		jumps = throws = waterUsed = pickedCoins = bossKills = killedEnemies = 0;
		continueCost = 1;
		score = coveredDistance = 0;
	}

	/// <summary>
	/// The localized "SHARE.Highscore" text filled with the score, distance, soaked enemies and
	/// beaten bosses.
	/// </summary>
	public string GetAsShareText() {
		return Localization.Format("SHARE.Highscore", (int)score, (int)coveredDistance, killedEnemies, bossKills);
	}
}
