/*
 * Holds the all-time ("uber"), daily, weekly and friend leaderboards and awards achievements. Each
 * score setter merges incoming scores into the stored list by player id and re-sorts them through
 * MergeScores, and the uber setter also rebuilds the friend list. OnEnable subscribes an
 * achievement handler and keeps it in a field so OnDisable can unsubscribe the same delegate.
 */
using Solmevio.Analytics;
using System;
using System.Collections.Generic;
using UnityEngine;

[Serializable]
public class AchievementThresholdsAttribute : PropertyAttribute { }


[Serializable]
public class AchievementDef
{
	public Texture texIconNone;
	public Texture texIcon;
}

public class LeaderBoards : MonoBehaviour
{
	public bool _debugAchievements = false;
	public AchievementDef[] _achievementSetup = new AchievementDef[(int)AchievementType.COUNT];

	List<HighScore> _uberScores = new List<HighScore>();
	List<HighScore> _dailyScores = new List<HighScore>();
	List<HighScore> _weeklyScores = new List<HighScore>();

	List<HighScore> _friendScores = new List<HighScore>();
	AchievementDetectedEvent _onAchievementDetected;

	public List<HighScore> uberScores
	{
		get
		{
			return _uberScores;
		}
		set
		{
			// The friend list is derived only here, so it follows the all-time board and is not
			// changed by the daily or weekly setters.
			_uberScores = MergeScores(_uberScores, value);

			var friends = new List<HighScore>();
			foreach (var score in _uberScores)
			{
				if (Game.inst.platform.backend.IsFriend(score.playerid))
				{
					friends.Add(score);
				}
			}
			_friendScores = friends;
		}

	}

	public List<HighScore> dailyScores
	{
		get
		{
			return _dailyScores;
		}

		set
		{
			_dailyScores = MergeScores(_dailyScores, value);
		}

	}
	public List<HighScore> weeklyScores
	{
		get
		{
			return _weeklyScores;
		}

		set
		{
			_weeklyScores = MergeScores(_weeklyScores, value);
		}

	}

	public List<HighScore> friendScores
	{
		get
		{
			return _friendScores;
		}

	}

	public HighScore GetUberScore(String playerid)
	{
		foreach (var x in _uberScores)
		{
			if (x.playerid.Equals(playerid)) return x;
		}
		return null;
	}

	public void OnEnable()
	{
		Game.inst.onAchievementDetected += _onAchievementDetected = delegate (AchievementType type, string bossId, float value)
		{
			try
			{

				if (Game.inst.platform.backend.authenticationStatus != AuthenticationStatus.NotAuthenticated)
				{
					int level = 0;

					var bossDef = Game.inst.GetBossDef(bossId);
					var thresholds = bossDef.achievementThresholds[(int)type];

					// Counts how many thresholds the value reaches, assuming they ascend: with
					// thresholds {10, 50, 100} and a value of 60 the loop stops at index 2, giving
					// level 2, while level 0 awards nothing.
					while (level < thresholds.thresholds.Length && value >= thresholds.thresholds[level])
						level++;

					if (level > 0)
					{
						{
							var a = new Achievement(type,bossId, level);
							// A false return is treated as already owned, so the unread counter
							// and award event fire only for newly added achievements.
							if (Game.inst.platform.backend.PlayerProfile.AddAchievement(a))
							{
								Game.inst.playerData.unreadAchievements ++;
								Game.inst.sendAchievementAwarded(a);
								DebugOnly.Format("Achievement {0}:{1} awarded", type, level);
							}
							else
							{
								DebugOnly.Format("Achievement {0}:{1} already acquired", type, level);
							}
						}
					}
				}
				else
				{
					DebugOnly.Format("Can't report achievement {0} - not authenticated", type);
				}
			}catch(Exception e)
			{
				DebugOnly.Format("Failed to report achievement {0}",e);
			}
		};
	}

	public void OnDisable()
	{
		Game.inst.onAchievementDetected -= _onAchievementDetected;
	}

	public List<HighScore> MergeScores(List<HighScore> old, List<HighScore> scores)
	{
		// Works on a copy, so the caller's list is untouched; each incoming score removes at most
		// one entry with the same player id before being appended, so a later duplicate within
		// scores replaces an earlier one.
		List<HighScore> merged = new List<HighScore>(old);

		for (int i = 0; i < scores.Count; i++)
		{
			for (int j = 0; j < merged.Count; j++)
			{
				if (merged[j].playerid.Equals(scores[i].playerid))
				{
					merged.Remove(merged[j]);
					break;
				}

			}
			merged.Add(scores[i]);
		}

		// Highest score first; List.Sort is unstable, so equal scores keep no guaranteed order.
		merged.Sort(delegate (HighScore l, HighScore r)
		{

			if (l.score < r.score)
				return 1;
			if (l.score > r.score)
				return -1;
			return 0;


		});

		return merged;
	}
}
