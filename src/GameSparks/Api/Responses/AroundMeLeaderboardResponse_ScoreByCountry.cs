/*
 * Extends the around-me leaderboard response so its data, first and last lists come back as
 * ScoreByCountry entries. Each getter fetches the named object list from the inherited response
 * and supplies a lambda that wraps every item as a _LeaderboardEntry_ScoreByCountry.
 */
using GameSparks.Core;
using GameSparks.Api.Requests;
using GameSparks.Api.Responses;
namespace GameSparks.Api.Responses{
	public class AroundMeLeaderboardResponse_ScoreByCountry : AroundMeLeaderboardResponse
	{
		public AroundMeLeaderboardResponse_ScoreByCountry(GSData data) : base(data){}
		public GSEnumerable<_LeaderboardEntry_ScoreByCountry> Data_ScoreByCountry{
			// Each property read creates a fresh enumerable over the list, so results are not
			// cached in this class.
			get{return new GSEnumerable<_LeaderboardEntry_ScoreByCountry>(response.GetObjectList("data"), (data) => { return new _LeaderboardEntry_ScoreByCountry(data); });}
		}
		public GSEnumerable<_LeaderboardEntry_ScoreByCountry> First_ScoreByCountry{
			get{return new GSEnumerable<_LeaderboardEntry_ScoreByCountry>(response.GetObjectList("first"), (data) => { return new _LeaderboardEntry_ScoreByCountry(data); });}
		}
		public GSEnumerable<_LeaderboardEntry_ScoreByCountry> Last_ScoreByCountry{
			get{return new GSEnumerable<_LeaderboardEntry_ScoreByCountry>(response.GetObjectList("last"), (data) => { return new _LeaderboardEntry_ScoreByCountry(data); });}
		}
	}
}
