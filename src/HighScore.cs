/// <summary>
/// One highscore entry with its run statistics, read and written through DataReader and DataWriter
/// in matching key order. CopyFrom updates an entry in place, keeps its playerid, and keeps the old
/// name when the incoming one is a placeholder. The static zero entry, score 0, is what BossData
/// returns when the player has no local score.
/// </summary>
[System.Serializable]
public class HighScore
{
	/// <summary>
	/// One shared instance; changing its fields changes it for every caller.
	/// </summary>
	public static HighScore zero = new HighScore(){ playerid = string.Empty, name = "zero", country="WORLD"};
	
	public string country;
	public string playerid;			// uniquely identifies a player
	public string name;				// name of the player
	public int score;				// up for grabs

	// extra stuff - could be used for achievements and what not

	public int distance;
	public int bossKills;
	public int totalKills;
	public int throws;
	public int waterUsed;
	public int coinsPicked;
	public int continueCost;

	public HighScore() {
	}

	public HighScore(DataReader dr) {

		// Missing strings fall back to "_idz", "(anonymous)" and "WORLD", so a null name or
		// country that Save skipped loads as these values.
		this.playerid = dr.GetString(DataKey.PlayerId, "_idz");
		this.name = dr.GetString(DataKey.Name, "(anonymous)");
		this.score = dr.GetInt(DataKey.HiScore, 0);
		this.country = dr.GetString(DataKey.Country, "WORLD");

		this.distance = dr.GetInt(DataKey.Distance, 0);
		this.bossKills = dr.GetInt(DataKey.BossKills, 0);
		this.totalKills = dr.GetInt(DataKey.TotalKills, 0);
		this.throws = dr.GetInt(DataKey.Throws, 0);
		this.waterUsed = dr.GetInt(DataKey.WaterUsed, 0);
		this.coinsPicked = dr.GetInt(DataKey.CoinsPicked, 0);
		this.continueCost = dr.GetInt(DataKey.ContinueCost, 0);

	}

	public void CopyFrom(HighScore other)
	{
		this.country = other.country;
		this.score = other.score;
		this.distance = other.distance;
		this.bossKills = other.bossKills;
		this.totalKills = other.totalKills;
		this.throws = other.throws;
		this.waterUsed = other.waterUsed;
		this.coinsPicked = other.coinsPicked;
		this.continueCost = other.continueCost;
		// "(anonymous)" is also the reader's default, so an entry loaded without a name never
		// overwrites a real name here.
		if (other.name != null && !other.name.Equals("?unknown?") && 
		    !other.name.Equals("(anonymous)") && !other.name.Equals(string.Empty)) 
		{
			this.name = other.name;
		}
	}

	public void Save(DataWriter dw) {

		dw.SetString(DataKey.PlayerId, this.playerid);
		dw.SetString(DataKey.Name, this.name);
		dw.SetInt(DataKey.HiScore, this.score);
		dw.SetString(DataKey.Country, this.country);

		dw.SetInt(DataKey.Distance, this.distance);
		dw.SetInt(DataKey.BossKills, this.bossKills);
		dw.SetInt(DataKey.TotalKills, this.totalKills);
		dw.SetInt(DataKey.Throws, this.throws);
		dw.SetInt(DataKey.WaterUsed, this.waterUsed);
		dw.SetInt(DataKey.CoinsPicked, this.coinsPicked);
		dw.SetInt(DataKey.ContinueCost, this.continueCost);
	}
}
