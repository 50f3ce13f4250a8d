/*
 * Holds a player's saved progress for one boss level: unlock and play flags, kill count, the daily
 * coin allowance, a local highscore table, time-loot pick counts and prize tallies, and a bitmask
 * of picked crowns. Static tuning is not stored here; the coin cap, spawn set, multiplier table
 * and time-loot definitions are looked up through Game.inst by id whenever they are needed. Save
 * and the DataReader constructor must handle fields in the same order, because the reader matches
 * keys one after another. Apart from the fictional defaults, every highscore enters through
 * AddLocalHighscore, so the table keeps at most one entry per player id, and each path that
 * changes it re-sorts it by descending score.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

[System.Serializable]
public class BossData
{
	public string id;					// reference id to the seriaized boss definition
	public string scene;				// scene name of the boss level
	public bool unlocked;				// is this boss unlocked?
	public bool played;					// did you play the game in this boss level?
	public int killed;					// number of enemies killed. used to level the boss
	public bool crownsAwarded;			// did you already get the crowns for defeating this boss?

	//
	// coins available
	//

	int _coinsAvailable;
	/// <summary>
	/// Moment at which the coin allowance next refills. The default DateTime left by the id
	/// constructor, or a loaded value equal to today, makes the first coinsAvailable read refill.
	/// </summary>
	DateTime _coinsReset;

	public int coinsAvailable {
		// Reading has side effects. Once today reaches _coinsReset, the allowance is reset to the
		// BossDef's maxCoins, the reset moves to one day after today, and a reminder is scheduled,
		// so unspent coins do not carry over. The setter only stores the value, so callers record
		// spending by assigning the new amount.
		get { 
			DateTime today = Game.inst.today;
			if (_coinsReset <= today) {
				BossDef bdef = Game.inst.GetBossDef(id);
				_coinsAvailable = bdef.maxCoins;
				_coinsReset = today.AddDays(1);	// reset the coin counter once per day
				// get a notification reminder next day
				const int tomorrow = 60 * 60 * 24;
				Game.inst.platform.ScheduleNotification(tomorrow, "NOTIFICATION.Title", "NOTIFICATION.There_is_new_loot_to_collect");
			}
			return _coinsAvailable; 
		}
		set { 
			_coinsAvailable = value; 
		}
	}

	public DateTime coinsReset {
		get {
			return _coinsReset;
		}
	}

	public SpawnSet blockSequence {
		// Comes from the BossDef on every read, so it is never part of the saved data.
		get
		{
			BossDef bdef = Game.inst.GetBossDef(id);
			return bdef.blockSequence;
		}
	}

	//
	// highscores
	//

	List<HighScore> _highScores = new List<HighScore>();

	/// <summary>
	/// The fictional entries have distinct ids, so later AddLocalHighscore calls treat them like
	/// any other player, and Save stores them along with real scores.
	/// </summary>
	void CreateDefaultHighscores()
	{
		if (_highScores.Count == 0) {
			// add fictional scores so that the box does not stay empty
			_highScores.Add(new HighScore(){ playerid="_jnz", name="Drizzle Dan", score= 1000});
			_highScores.Add(new HighScore(){ playerid="_nlz", name="Puddle Pete", score=  900});
			_highScores.Add(new HighScore(){ playerid="_ssz", name="Splash Stan", score=  700});
			_highScores.Add(new HighScore(){ playerid="_wwz", name="Wet Watt", score=  600});
			_highScores.Add(new HighScore(){ playerid="_wbz", name="Waterboy", score=  500});
			_highScores.Add(new HighScore(){ playerid="_bbz", name="Balloon Bob", score=  300});
			_highScores.Add(new HighScore(){ playerid="_rwz", name="Ray Waters", score=  100});
		}
	}

	//
	// enemy level up
	//

	public int multiplier {
		// Finds the band that killed falls into. It scans entries 2 to Length-2 and returns one
		// less than the first index whose threshold exceeds killed; if none does, it returns
		// Length-2, so the result is 1 to Length-2. With a table like {0,0,10,30,60,100}, killed 5
		// gives 1, killed 15 gives 2, and killed 70 or more gives 4.
		get {
			for (int i=2; i < Game.inst._multiplierTable.Length-1; i++) {
				if (Game.inst._multiplierTable[i] > killed) {
					return i-1;
				}
			}
			return Game.inst._multiplierTable.Length-2;
		}
		set {
			// Sets killed to the band's lower threshold. With a rising table, multiplier then
			// reads value back and multiplierProgress reads 0.
			killed = Game.inst._multiplierTable[value];
		}
	}

	public float multiplierProgress {
		get {
			int m1 = Game.inst._multiplierTable[multiplier];
			int m2 = Game.inst._multiplierTable[multiplier+1];
			// Fraction of the way from the current band's threshold to the next. With the table
			// above and killed 15: (15-10)/(30-10) = 0.25. In the top band, counts past the last
			// entry clamp to 1.
			float t = (killed - m1) / (float)(m2 - m1);
			return Mathf.Clamp(t, 0f, 1f);
		}
	}

	public int GetHighScoreCount()
	{
		return _highScores.Count;
	}

	/// <summary>
	/// Merges a batch under the per-player rule of AddLocalHighscore, then sorts once for the whole
	/// batch.
	/// </summary>
	public void UpdateHighScores(List<HighScore> value)
	{
		DebugOnly.Format("Updating {0} highscores for boss {1}", new object[]{value.Count, this.id});
		foreach (var hiscore in value) {
			AddLocalHighscore(hiscore);
		}
		SortHighScores();
	}

	public HighScore localHighScore
    {
        get 
		{
			// Matches the current backend profile id. With no entry it returns the shared static
			// HighScore.zero (score 0), not a new object.
			foreach (var hiscore in _highScores) {
				if (hiscore.playerid == Game.inst.platform.backend.PlayerProfile.id) {
					return hiscore;
				}
			}
			return HighScore.zero;
		}
    }

	public HighScore GetHighScore(int place)
	{
		// Place is a zero-based rank in the sorted table; any index outside 0..count-1 yields null
		// instead of throwing.
		if (place < 0) {
			return null;
		}
		if (place >= GetHighScoreCount()) {
			return null;
		}
		return _highScores[place];
	}

	public void RegisterHighScore(int score, int distance, int bossKills, int totalKills, int throws, int water, int coins, int continueCost)
	{
		// Only a score above the stored best is recorded and submitted; an equal or lower run
		// changes nothing and sends nothing. With no stored entry, any positive score beats
		// HighScore.zero.
		if (score > localHighScore.score)
		{
			AddLocalHighscore(new HighScore() {
				playerid = Game.inst.platform.backend.PlayerProfile.id,
				name = Game.inst.platform.backend.PlayerProfile.name,
				score = score,
				distance = distance,
				bossKills = bossKills,
				totalKills = totalKills,
				throws = throws,
				waterUsed = water,
				coinsPicked = coins,
				continueCost = continueCost
			});

			// Sorting right after the insert keeps the ranks used by GetHighScore in order.
			SortHighScores();

			SubmitHighscore(score, distance, bossKills, totalKills, throws, water, coins, continueCost);
		}
	}

	void SubmitHighscore(int score, int dist, int bossKills, int totalKills, int throws, int water, int coins, int continueCost)
	{
		// Looks up the BossDef by id and passes it with the run stats to the backend; both new
		// bests and resubmissions go through here.
		BossDef boss = Game.inst.GetBossDef(this.id);
		Game.inst.platform.backend.RegisterBossScore(boss, score, dist, bossKills, totalKills, throws, water, coins, continueCost);
	}

	void AddLocalHighscore(HighScore score) 
	{
		// Keeps one entry per player id. An existing entry is overwritten in place only when the
		// new score is equal or higher, and a lower one is dropped. Unknown ids are appended
		// unsorted, so callers sort afterwards.
		foreach (var existingPlace in _highScores) {
			if (existingPlace.playerid.Equals(score.playerid)) {
				if (score.score >= existingPlace.score ) {
					// CopyFrom keeps the existing playerid and may keep the existing name.
					existingPlace.CopyFrom(score);
				}
				return;
			}
		}
		_highScores.Add(score);
	}

	public void ResubmitHighscores(string playerId)
	{
		// Ids are unique in the table, so this submits the stored entry for playerId at most once,
		// and sends nothing if there is none.
		foreach (var hiscore in _highScores) {
			if (hiscore.playerid == playerId) {
				SubmitHighscore(hiscore.score, hiscore.distance, hiscore.bossKills, hiscore.totalKills, hiscore.throws, hiscore.waterUsed, hiscore.coinsPicked, hiscore.continueCost);
			}
		}
	}

	private void SortHighScores()
	{
		// Orders by descending score. List.Sort is not stable, so entries with equal scores may
		// swap order between sorts.
		_highScores.Sort( delegate(HighScore h1, HighScore h2) {
			if (h1.score > h2.score) { return -1; }
			if (h1.score < h2.score) { return 1; }
			return 0;
		});
	}

	//
	// time loot
	//

	Dictionary<string,TimeLootData> _timeLootPicked = new Dictionary<string, TimeLootData>();

	/// <summary>
	/// Prize tallies keyed by PrizeDef id, shared by every time-loot definition of this boss;
	/// ClaimTimeLootPrize raises and resets them, while _timeLootPicked holds pick state keyed by
	/// TimeLootDef id.
	/// </summary>
	Dictionary<string,PrizeData> _timeLootPrizes = new Dictionary<string, PrizeData>();

	public BossData(string bossid)
	{
		// Record for a boss with no saved data: only the id is set, so _coinsReset is the default
		// DateTime and the first coinsAvailable read refills.
		this.id = bossid;
		CreateDefaultHighscores();
	}

	public BossData(DataReader dr) {

		// A key missing from the stream leaves its default, and a count of 0 skips the matching
		// loop.
		this.id = dr.GetString(DataKey.ID, string.Empty);
		this.scene = dr.GetString(DataKey.SceneID, string.Empty);
		this.unlocked = dr.GetBool(DataKey.Unlocked, false);
		this.played = dr.GetBool(DataKey.Played, false);
		this.killed = dr.GetInt(DataKey.Killed, 0);
		this._coinsAvailable = dr.GetInt(DataKey.CoinsAvailable, 0);
		// A missing reset date defaults to today, so the first coinsAvailable read refills the
		// allowance.
		this._coinsReset = dr.GetDateTime(DataKey.CoinsReset, Game.inst.today);
		this.crownsAwarded = dr.GetBool(DataKey.CrownsAwarded, false);
		this._crownsPicked = dr.GetInt(DataKey.CrownsPicked, 0);

		int hscount = dr.GetInt(DataKey.HighScores, 0);
		for (int i=0; i < hscount; i++) {
			HighScore hiscore = new HighScore(dr);
			// Loading through AddLocalHighscore collapses a repeated player id in the stream to
			// its higher score.
			AddLocalHighscore(hiscore);
		}

		int tllcount = dr.GetInt(DataKey.TimeLoot, 0);
		for (int i=0; i < tllcount; i++) {
			TimeLootData tll = new TimeLootData(dr);
			// A later record with the same id replaces an earlier one.
			_timeLootPicked[tll.id] = tll;
		}

		var totalprizes = dr.GetInt(DataKey.PrizeData, 0);
		for (int i=0; i < totalprizes; i++) {
			var pd = new PrizeData(dr);
			_timeLootPrizes[pd.id] = pd;
		}

		CreateDefaultHighscores();		// do this after reading the stored entries
		SortHighScores();
	}

	public void Save(DataWriter dw) {
		// Each list is written after its count so the reader knows how many records follow. Null
		// strings, such as an unset scene, are skipped by SetString and load as the reader's
		// default.
		dw.SetString(DataKey.ID, this.id);
		dw.SetString(DataKey.SceneID, this.scene);
		dw.SetBool(DataKey.Unlocked, this.unlocked);
		dw.SetBool(DataKey.Played, this.played);
		dw.SetInt(DataKey.Killed, this.killed);
		dw.SetInt(DataKey.CoinsAvailable, this._coinsAvailable);
		dw.SetDateTime(DataKey.CoinsReset, this._coinsReset);
		dw.SetBool(DataKey.CrownsAwarded, this.crownsAwarded);
		dw.SetInt(DataKey.CrownsPicked, this._crownsPicked);

		dw.SetInt(DataKey.HighScores, this._highScores.Count);
		foreach (var hiscore in this._highScores) {
			hiscore.Save(dw);
		}

		dw.SetInt(DataKey.TimeLoot, this._timeLootPicked.Count);
		foreach (var tll in this._timeLootPicked.Values) {
			tll.Save(dw);
		}

		dw.SetInt(DataKey.PrizeData, this._timeLootPrizes.Count);
		foreach (var pd in this._timeLootPrizes.Values) {
			pd.Save(dw);
		}
	}

	public TimeLootDef GetActiveTimeLoot()
	{
		// Returns the first definition, in Game.inst.timeloot order, whose count for this boss is
		// below countNeeded, or null once all are complete or the list is empty.
		foreach (var tll in Game.inst.timeloot) {
			int count = GetTimeLootCount(tll);
			if (count < tll.countNeeded) {
				return tll;
			}

		}
		return null;
	}
	
	public int GetTimeLootCount(TimeLootDef def)
	{
		TimeLootData tlldata;
		// No record counts as 0; otherwise TimeLootData.GetCount decides from today and the
		// definition.
		if (_timeLootPicked.TryGetValue(def.id, out tlldata)) {
			return tlldata.GetCount(Game.inst.today, def);
		} else {
			return 0;
		}
	}

	public void BumpTimeLootCount(DateTime today, TimeLootDef def)
	{
		TimeLootData tlldata;
		if (_timeLootPicked.TryGetValue(def.id, out tlldata)) {
			// A notification is scheduled only when Bump returns true. The delay depends on the
			// reset kind, and a kind not listed leaves it at 0, so nothing is scheduled.
			if (tlldata.Bump(Game.inst.today, def)) {
				int timeUntilReset = 0;
				switch (def.resets) {
				case TimeLootReset.Daily: timeUntilReset = 60*60*24; break;
				case TimeLootReset.Sundays:
				case TimeLootReset.Mondays:
				case TimeLootReset.Tuesdays:
				case TimeLootReset.Wednesdays:
				case TimeLootReset.Thursdays:
				case TimeLootReset.Fridays:
				case TimeLootReset.Saturdays:
				case TimeLootReset.Weekly:
				case TimeLootReset.Weekdays:
				// Weekly-style resets wait 60*60*24*7 = 604800 seconds. Monthly uses a fixed 31
				// days, 2678400 seconds, whatever the month's length.
				case TimeLootReset.Weekends: timeUntilReset = 60*60*24*7; break;
				case TimeLootReset.Monthly: timeUntilReset = 60*60*24*31; break;
				}
				if (timeUntilReset != 0) {
					Game.inst.platform.ScheduleNotification(timeUntilReset, "NOTIFICATION.Title", "NOTIFICATION.There_is_new_loot_to_collect");
				}
			}
		} else {
			// With no record, one is created with count 0 and the method calls itself once, now
			// taking the bump branch.
			tlldata = new TimeLootData(today, def.id, 0);
			_timeLootPicked[def.id] = tlldata;
			BumpTimeLootCount(today, def);
		}
	}

	public PrizeDef ClaimTimeLootPrize(DateTime today, TimeLootDef def)
	{
		TimeLootData tlldata;
		// Returns null unless a record exists and its ClaimPrize succeeds.
		if (_timeLootPicked.TryGetValue(def.id, out tlldata)) {
			if (tlldata.ClaimPrize()) {
				// With int arguments, Unity's Random.Range excludes the maximum, so the roll is a
				// whole number from 0 to 99 stored as a float.
				float gacha = UnityEngine.Random.Range(0, 100);
				PrizeData pd = null;
				// Walks the prizes while the roll is within their chance; the first one below its
				// minAwarded tally wins. Example with A (chance 100, min 1) and B (chance 40, min
				// 1): a roll of 30 gives A; another 30 finds A at its minimum and gives B,
				// resetting A to 0; a roll of 70 then gives A; a second 70 stops at B (70 > 40)
				// and gives A again.
				for (int itemno = 0; itemno < def.prizes.Length; itemno++) {
					PrizeDef pdef = def.prizes[itemno];
					if (gacha <= pdef.chance) {
						if (!_timeLootPrizes.TryGetValue(pdef.id, out pd)) {
							pd = new PrizeData(pdef.id);
							_timeLootPrizes[pdef.id] = pd;
						}
						if (pd.count < pdef.minAwarded) {
							pd.count += 1;		// still more need to be awarded

							// walk twowards start of loop to reset 'too many awarded' counts
							while ((--itemno) >= 0) {
								if (_timeLootPrizes.TryGetValue(def.prizes[itemno].id, out pd)) {
									pd.count = 0;
								}
							}
							return pdef;
						}
					} else {
						// pd is the previous prize's tally, which already met its minimum; it is
						// raised, and that previous prize is returned.
						if (pd != null) {
							pd.count += 1;
						}
						return def.prizes[itemno-1];
					}
				}
				// Every prize covered the roll and all had met their minimums, so the last one is
				// awarded. An empty prize list leaves pd null and falls through to null.
				if (pd != null) {
					pd.count += 1;
					return def.prizes[def.prizes.Length-1];
				}
			}
		}
		return null;
	}

	public string GetTimeLootCountdownString(TimeLootDef def)
	{
		// With no record, the date is the default DateTime, which today is later than, so the
		// string is "00:00". Otherwise 3 days left uses the days key, 1 day 5 hours uses the
		// single-day key, and 5 hours 7 minutes formats as 05:07 through the hours-and-minutes
		// key.
		DateTime tlldate = GetTimeLootAvailDate(def);
		if (Game.inst.today > tlldate) {
			return "00:00";
		} else {
			TimeSpan dt = tlldate - Game.inst.today;
			if (dt.Days > 1) {
				return Localization.Format("INTRO.{0}days", new object[]{dt.Days});
			} else if (dt.Days > 0) {
				return Localization.Format("INTRO.1day", new object[0]);
			} else {
				return Localization.Format("INTRO.{0,2:D2}:{1,2:D2}", new object[]{dt.Hours, dt.Minutes});
			}
		}
	}

	public DateTime GetTimeLootAvailDate(TimeLootDef def)
	{
		// Stays the default DateTime when there is no record or the reset kind is not listed.
		DateTime date = new DateTime();
		TimeLootData tlldata;
		if (_timeLootPicked.TryGetValue(def.id, out tlldata)) {
			switch (def.resets) {
			case TimeLootReset.Monthly: date = tlldata.lastAwarded.AddMonths(1); break;
			case TimeLootReset.Daily: date = tlldata.lastAwarded.AddDays(1); break;
			case TimeLootReset.Sundays: 
			case TimeLootReset.Mondays: 
			case TimeLootReset.Tuesdays: 
			case TimeLootReset.Wednesdays: 
			case TimeLootReset.Thursdays: 
			case TimeLootReset.Fridays: 
			case TimeLootReset.Saturdays: 
				// weekdays start with sunday = 0 => subtract 3 to get values like def.resets... how silly.
				if ((int)Game.inst.today.DayOfWeek == (int)def.resets - (int)TimeLootReset.Sundays) {
					// On the reset day itself, availability is a week after the last award. On any
					// other day, today is snapped by TimeLootData.SnapDateToReset and moved a week
					// on.
					date = tlldata.lastAwarded.AddDays(7);
				} else {
					date = tlldata.SnapDateToReset(Game.inst.today, def.resets).AddDays(7);
				}
				break;
			case TimeLootReset.Weekdays:
				// Weekdays and Weekends mirror each other. Inside the active days, the date is a
				// week after the last award; outside them, today is snapped and moved a week on.
				if (Game.inst.today.DayOfWeek == DayOfWeek.Saturday || Game.inst.today.DayOfWeek == DayOfWeek.Sunday) {
					date = tlldata.SnapDateToReset(Game.inst.today, def.resets).AddDays(7);
				} else {
					date = tlldata.lastAwarded.AddDays(7);
				}
				break;
			case TimeLootReset.Weekends:
				if (Game.inst.today.DayOfWeek != DayOfWeek.Saturday && Game.inst.today.DayOfWeek != DayOfWeek.Sunday) {
					date = tlldata.SnapDateToReset(Game.inst.today, def.resets).AddDays(7);
				} else {
					date = tlldata.lastAwarded.AddDays(7);
				}
				break;
			case TimeLootReset.Weekly: date = tlldata.lastAwarded.AddDays(7); break;
			}
		}
		return date;
	}

	//
	// prepare to launch
	//

	// remember wich crowns have been picked. for now only need the bitwise shift so int suffices

	int _crownsPicked = 0;

	public void PickedCrown(int crownIdx)
	{
		// Sets bit crownIdx; picking the same crown twice leaves the mask unchanged. C# masks an
		// int shift count to its low five bits, so indices are taken modulo 32.
		_crownsPicked |= 1 << crownIdx;
	}

	public bool HasPickedCrown(int crownIdx)
	{
		// True when bit crownIdx is set, with the same modulo-32 rule.
		return ((_crownsPicked & (1 << crownIdx)) != 0);
	}

	public int CrownsPicked
	{
		get {
			// Counts set bits one at a time: a mask of 0b1011, meaning crowns 0, 1 and 3, gives 3.
			int count = 0;
			int mask = _crownsPicked;
			while (mask != 0) {
				count += (mask & 1);
				mask >>= 1;
			}
			return count;
		}
	}
}

/// <summary>
/// One float threshold per achievement level. The array is sized from ACHIEVEMENT_LEVELS when an
/// instance is built, so changing that static later only affects new instances.
/// </summary>
[System.Serializable]
public class AchievementThresholds
{
    public static int ACHIEVEMENT_LEVELS = 3;
    public float[] thresholds = new float[ACHIEVEMENT_LEVELS];
}
