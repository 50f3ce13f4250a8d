/*
 * Exposes one ScoreByBoss leaderboard row, reading Score and Dist as nullable numbers and BossId
 * as a string from the inherited response data.
 */
using GameSparks.Core;
using GameSparks.Api.Requests;
namespace GameSparks.Api.Responses
{
	public class _LeaderboardEntry_ScoreByBoss : LeaderboardDataResponse._LeaderboardData
	{
		public _LeaderboardEntry_ScoreByBoss(GSData data) : base(data){}
		/// <summary>
		/// GetNumber returns long?, so callers must handle a null Score.
		/// </summary>
		public long? Score{
			get{return response.GetNumber("Score");}
		}
		public long? Dist{
			get{return response.GetNumber("Dist");}
		}
		public string BossId{
			get{return response.GetString("BossId");}
		}
	}
}
