/*
 * Extends the leaderboard data response with typed views of its data, first and last lists as
 * ScoreByBoss entries. Each getter reads the named object list from the inherited response and
 * passes a lambda that wraps every item as a _LeaderboardEntry_ScoreByBoss.
 */
using GameSparks.Core;
using GameSparks.Api.Requests;

namespace GameSparks.Api.Responses
{
	public class LeaderboardDataResponse_ScoreByBoss : LeaderboardDataResponse
	{
		public LeaderboardDataResponse_ScoreByBoss(GSData data) : base(data){}
		public GSEnumerable<_LeaderboardEntry_ScoreByBoss> Data_ScoreByBoss{
			// A new enumerable is created on each property read, so this class keeps no cache.
			get{return new GSEnumerable<_LeaderboardEntry_ScoreByBoss>(response.GetObjectList("data"), (data) => { return new _LeaderboardEntry_ScoreByBoss(data); });}
		}
		public GSEnumerable<_LeaderboardEntry_ScoreByBoss> First_ScoreByBoss{
			get{return new GSEnumerable<_LeaderboardEntry_ScoreByBoss>(response.GetObjectList("first"), (data) => { return new _LeaderboardEntry_ScoreByBoss(data); });}
		}
		public GSEnumerable<_LeaderboardEntry_ScoreByBoss> Last_ScoreByBoss{
			get{return new GSEnumerable<_LeaderboardEntry_ScoreByBoss>(response.GetObjectList("last"), (data) => { return new _LeaderboardEntry_ScoreByBoss(data); });}
		}
	}
}
