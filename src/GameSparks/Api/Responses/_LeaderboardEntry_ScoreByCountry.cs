/*
 * Exposes one ScoreByCountry leaderboard row, reading a nullable numeric Score and a CC string
 * from the inherited response data.
 */
using GameSparks.Core;
using GameSparks.Api.Requests;
namespace GameSparks.Api.Responses
{
	public class _LeaderboardEntry_ScoreByCountry : LeaderboardDataResponse._LeaderboardData
	{
		public _LeaderboardEntry_ScoreByCountry(GSData data) : base(data){}
		/// <summary>
		/// The getter returns long?, so null must be handled by callers.
		/// </summary>
		public long? Score{
			get{return response.GetNumber("Score");}
		}
		public string CC{
			get{return response.GetString("CC");}
		}
	}
}
