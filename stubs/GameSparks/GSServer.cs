/*
 * Stand-in for the game's GameSparks server (the service and its cloud code are not here): in-process,
 * in memory, gone with the process. Requests go over as JSON and are answered on a later frame, when
 * GameSparksUnity (or a test) calls Pump. Device login gives a user id (the same device, the same id);
 * a user name and password set through ChangeUserDetailsRequest log in with AuthenticationRequest;
 * the UberScore and BossScore events keep each player's best score per board; the GetScores event
 * answers from them in rank order; the Profile event answers from the stored user details. The Follow
 * event adds or removes FollowId from the ids the player follows and answers both players' profiles;
 * ListGameFriendsRequest answers the profiles of the players followed. Each profile carries its
 * following and followers counts. Every other request succeeds with empty data.
 */
using System;
using System.Collections.Generic;
using System.Text.Json;
using GameSparks.Core;

public static class GSServer {

	public class Player {
		public string id, deviceId, userName, password, displayName;
		public object scriptData;
		public List<string> follows = new List<string>();
	}

	/// <summary>Players by id.</summary>
	public static Dictionary<string, Player> players = new Dictionary<string, Player>();
	/// <summary>Per board ("UberScore", "UberScoreDaily" or "UberScoreWeekly" and its day, "ScoreByBoss.BossId." and
	/// the boss id), the best score event of each user id: the event's attributes and "userId".</summary>
	public static Dictionary<string, Dictionary<string, Dictionary<string, object>>> boards = new Dictionary<string, Dictionary<string, Dictionary<string, object>>>();
	/// <summary>The player the session is logged in as; null when not authenticated.</summary>
	public static string userId;

	static List<KeyValuePair<string, Action<Dictionary<string, object>>>> _queue = new List<KeyValuePair<string, Action<Dictionary<string, object>>>>();
	static int _due;

	/// <summary>Forgets every player, score, session and waiting request.</summary>
	public static void Reset() {
		players.Clear();
		boards.Clear();
		userId = null;
		_queue.Clear();
		_due = 0;
	}

	internal static void Send(GSData request, Action<Dictionary<string, object>> onAnswer) {
		_queue.Add(new KeyValuePair<string, Action<Dictionary<string, object>>>(request.JSON, onAnswer));
	}

	/// <summary>Answers the requests that were already waiting at the previous Pump, so an answer never
	/// comes in the frame its request was sent.</summary>
	public static void Pump() {
		for (int n = _due; n > 0 && _queue.Count > 0; n--) {
			KeyValuePair<string, Action<Dictionary<string, object>>> q = _queue[0];
			_queue.RemoveAt(0);
			q.Value(GSData.Parse(JsonSerializer.Serialize(Answer(GSData.Parse(q.Key)))));
		}
		_due = _queue.Count;
	}

	static object V(Dictionary<string, object> q, string key) {
		object v;
		q.TryGetValue(key, out v);
		return v;
	}

	static string Str(Dictionary<string, object> q, string key, string old) {
		return q.ContainsKey(key) ? (string)q[key] : old;
	}

	static Dictionary<string, object> Error(string key, string message) {
		Dictionary<string, object> error = new Dictionary<string, object>();
		error[key] = message;
		Dictionary<string, object> a = new Dictionary<string, object>();
		a["error"] = error;
		return a;
	}

	static Dictionary<string, object> Answer(Dictionary<string, object> q) {
		Dictionary<string, object> a = new Dictionary<string, object>();
		Dictionary<string, object> sd = new Dictionary<string, object>();
		string cls = (string)q["@class"];
		string key = V(q, "eventKey") as string;
		Player p = null;
		if (cls == ".DeviceAuthenticationRequest" || cls == ".AuthenticationRequest") {
			foreach (Player x in players.Values) {
				if (cls == ".DeviceAuthenticationRequest" ? x.deviceId == (string)q["deviceId"]
				    : x.userName != null && x.userName == (string)V(q, "userName") && x.password == (string)V(q, "password")) {
					p = x;
				}
			}
			if (p == null && cls == ".AuthenticationRequest") {
				return Error("DETAILS", "UNRECOGNISED");
			}
			if (p == null) {
				p = new Player();
				p.id = (players.Count + 1).ToString("x24");
				p.deviceId = (string)q["deviceId"];
				players[p.id] = p;
			}
			userId = p.id;
			a["userId"] = p.id;
			a["displayName"] = p.displayName;
			sd["profile"] = Profile(p.id);
		} else if (userId == null) {
			return Error("authentication", "NOTAUTHORIZED");
		} else if (cls == ".ChangeUserDetailsRequest") {
			p = players[userId];
			foreach (Player x in players.Values) {
				if (x != p && x.userName != null && x.userName == (string)V(q, "userName")) {
					return Error("USERNAME", "TAKEN");
				}
			}
			p.userName = Str(q, "userName", p.userName);
			p.password = Str(q, "newPassword", p.password);
			p.displayName = Str(q, "displayName", p.displayName);
			p.scriptData = q.ContainsKey("scriptData") ? q["scriptData"] : p.scriptData;
		} else if (key == "UberScore" || key == "BossScore") {
			q.Remove("@class");
			q.Remove("eventKey");
			q["userId"] = userId;
			if (key == "UberScore") {
				Keep("UberScore", q);
				Keep("UberScoreDaily", q);
				Keep("UberScoreWeekly", q);
			} else {
				Keep("ScoreByBoss.BossId." + q["BossId"], q);
			}
		} else if (key == "GetScores") {
			sd["scores"] = Scores(q);
		} else if (key == "Follow") {
			string other = V(q, "FollowId") as string;
			if (!players.ContainsKey(other ?? "")) {
				return Error("FollowId", "NOT_FOUND");
			}
			players[userId].follows.Remove(other);
			if (Convert.ToInt32(V(q, "Unfollow")) == 0) {
				players[userId].follows.Add(other);
			}
			sd["profile"] = Profile(userId);
			sd["other"] = Profile(other);
		} else if (cls == ".ListGameFriendsRequest") {
			a["friends"] = players[userId].follows.ConvertAll<object>(Profile);
		} else if (key == "Profile") {
			sd["profile"] = Profile(V(q, "ProfileId") as string);
			if (sd["profile"] == null) {
				return Error("ProfileId", "NOT_FOUND");
			}
		}
		if (sd.Count > 0) {
			a["scriptData"] = sd;
		}
		return a;
	}

	static Dictionary<string, object> Profile(string id) {
		Player p;
		if (!players.TryGetValue(id ?? "", out p)) {
			return null;
		}
		Dictionary<string, object> r = new Dictionary<string, object>();
		r["id"] = p.id;
		r["displayName"] = p.displayName;
		Dictionary<string, object> sd = p.scriptData == null ? new Dictionary<string, object>()
			: new Dictionary<string, object>((Dictionary<string, object>)p.scriptData);
		sd["following"] = p.follows.Count;
		int followers = 0;
		foreach (Player x in players.Values) {
			followers += x.follows.Contains(id) ? 1 : 0;
		}
		sd["followers"] = followers;
		r["scriptData"] = sd;
		return r;
	}

	/// <summary>The daily and weekly boards start afresh each day and each week (from Sunday, UTC).</summary>
	static string Board(string id) {
		DateTime day = DateTime.UtcNow.Date;
		if (id == "UberScoreDaily") {
			return id + day.ToString("yyyy-MM-dd");
		}
		if (id == "UberScoreWeekly") {
			return id + day.AddDays(-(int)day.DayOfWeek).ToString("yyyy-MM-dd");
		}
		return id;
	}

	static void Keep(string board, Dictionary<string, object> entry) {
		Dictionary<string, Dictionary<string, object>> b;
		if (!boards.TryGetValue(Board(board), out b)) {
			boards[Board(board)] = b = new Dictionary<string, Dictionary<string, object>>();
		}
		Dictionary<string, object> old;
		if (!b.TryGetValue(userId, out old) || (double)old["Score"] < (double)entry["Score"]) {
			b[userId] = entry;
		}
	}

	/// <summary>Ranks FromRank up to (not including) ToRank counted from 0, and the AroundMe ranks on each
	/// side of the asking player's; each entry with its rank (from 1), userName (the display name) and country.</summary>
	static List<object> Scores(Dictionary<string, object> q) {
		Dictionary<string, Dictionary<string, object>> b;
		List<Dictionary<string, object>> all = new List<Dictionary<string, object>>();
		if (boards.TryGetValue(Board((string)V(q, "BoardId")), out b)) {
			all.AddRange(b.Values);
		}
		all.Sort(delegate (Dictionary<string, object> l, Dictionary<string, object> r) {
			return ((double)r["Score"]).CompareTo((double)l["Score"]);
		});
		int me = all.FindIndex(delegate (Dictionary<string, object> e) { return (string)e["userId"] == userId; });
		int from = Convert.ToInt32(V(q, "FromRank")), to = Convert.ToInt32(V(q, "ToRank")), around = Convert.ToInt32(V(q, "AroundMe"));
		List<object> res = new List<object>();
		for (int i = 0; i < all.Count; i++) {
			if ((i >= from && i < to) || (me >= 0 && around > 0 && Math.Abs(i - me) <= around)) {
				Dictionary<string, object> e = new Dictionary<string, object>(all[i]);
				e["rank"] = i + 1;
				e["userName"] = players[(string)e["userId"]].displayName ?? "";
				e["country"] = V(e, "CC") ?? "WORLD";
				res.Add(e);
			}
		}
		return res;
	}
}
