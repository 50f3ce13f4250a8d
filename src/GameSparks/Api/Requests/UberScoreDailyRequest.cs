/*
 * Provides typed client requests and responses for the leaderboard with short code
 * "UberScoreDaily". Each request class passes a server request type name to its base and stamps
 * the short code in its constructor. Fluent setters then add one field each to the inherited
 * request object. BuildResponse links each request to its matching response class. Those response
 * classes wrap the "data", "first" and "last" lists as entries that expose a Score field. The
 * around-me request mirrors the data request but has no challenge instance or offset setter.
 */
using GameSparks.Core;
using GameSparks.Api.Requests;
using GameSparks.Api.Responses;


namespace GameSparks.Api.Requests
{
	//Request 
	public class LeaderboardDataRequest_UberScoreDaily : GSTypedRequest<LeaderboardDataRequest_UberScoreDaily, LeaderboardDataResponse_UberScoreDaily>
	{
		/// <summary>
		/// The short code is added straight after the base call, so every instance targets only the
		/// UberScoreDaily board and callers never supply it.
		/// </summary>
		public LeaderboardDataRequest_UberScoreDaily() : 
				base("LeaderboardDataRequest"){
			request.AddString ("leaderboardShortCode", "UberScoreDaily");
		}
		
		/// <summary>
		/// Turns the raw response object into the board-specific response type, so results expose
		/// Score-aware entries instead of the generic leaderboard ones.
		/// </summary>
		protected override GSTypedResponse BuildResponse(GSObject response)
		{
			return new LeaderboardDataResponse_UberScoreDaily(response);
		}
		/// <summary>
		/// Every setter writes one key into the request object and returns this so calls chain. For
		/// example, SetEntryCount(10).SetSocial(true) adds entryCount 10 and social true beside the
		/// short code.
		/// </summary>
		public LeaderboardDataRequest_UberScoreDaily SetChallengeInstanceId( string challengeInstanceId )
		{
			request.AddString("challengeInstanceId", challengeInstanceId);
			return this;
		}

		public LeaderboardDataRequest_UberScoreDaily SetEntryCount( long entryCount )
		{
			request.AddNumber("entryCount", entryCount);
			return this;
		}

		public LeaderboardDataRequest_UberScoreDaily SetFriendIds( System.Collections.Generic.List<string> friendIds )
		{
			request.AddStringList("friendIds", friendIds);
			return this;
		}

		public LeaderboardDataRequest_UberScoreDaily SetIncludeFirst( long includeFirst )
		{
			request.AddNumber("includeFirst", includeFirst);
			return this;
		}

		public LeaderboardDataRequest_UberScoreDaily SetIncludeLast( long includeLast )
		{
			request.AddNumber("includeLast", includeLast);
			return this;
		}

		public LeaderboardDataRequest_UberScoreDaily SetOffset( long offset )
		{
			request.AddNumber("offset", offset);
			return this;
		}

		public LeaderboardDataRequest_UberScoreDaily SetSocial( bool social )
		{
			request.AddBoolean("social", social);
			return this;
		}

		public LeaderboardDataRequest_UberScoreDaily SetTeamIds( System.Collections.Generic.List<string> teamIds )
		{
			request.AddStringList("teamIds", teamIds);
			return this;
		}

		public LeaderboardDataRequest_UberScoreDaily SetTeamTypes( System.Collections.Generic.List<string> teamTypes )
		{
			request.AddStringList("teamTypes", teamTypes);
			return this;
		}
	}
		
	
	//Request 
	public class AroundMeLeaderboardRequest_UberScoreDaily : GSTypedRequest<AroundMeLeaderboardRequest_UberScoreDaily, AroundMeLeaderboardResponse_UberScoreDaily>
	{
		/// <summary>
		/// Built the same way but with the around-me request type; it offers no challenge instance
		/// or offset setter, so those keys cannot be sent through this class.
		/// </summary>
		public AroundMeLeaderboardRequest_UberScoreDaily() : 
				base("AroundMeLeaderboardRequest"){
			request.AddString ("leaderboardShortCode", "UberScoreDaily");
		}
		
		protected override GSTypedResponse BuildResponse(GSObject response)
		{
			return new AroundMeLeaderboardResponse_UberScoreDaily(response);
		}
		public AroundMeLeaderboardRequest_UberScoreDaily SetEntryCount( long entryCount )
		{
			request.AddNumber("entryCount", entryCount);
			return this;
		}

		public AroundMeLeaderboardRequest_UberScoreDaily SetFriendIds( System.Collections.Generic.List<string> friendIds )
		{
			request.AddStringList("friendIds", friendIds);
			return this;
		}

		public AroundMeLeaderboardRequest_UberScoreDaily SetIncludeFirst( long includeFirst )
		{
			request.AddNumber("includeFirst", includeFirst);
			return this;
		}

		public AroundMeLeaderboardRequest_UberScoreDaily SetIncludeLast( long includeLast )
		{
			request.AddNumber("includeLast", includeLast);
			return this;
		}

		public AroundMeLeaderboardRequest_UberScoreDaily SetSocial( bool social )
		{
			request.AddBoolean("social", social);
			return this;
		}

		public AroundMeLeaderboardRequest_UberScoreDaily SetTeamIds( System.Collections.Generic.List<string> teamIds )
		{
			request.AddStringList("teamIds", teamIds);
			return this;
		}

		public AroundMeLeaderboardRequest_UberScoreDaily SetTeamTypes( System.Collections.Generic.List<string> teamTypes )
		{
			request.AddStringList("teamTypes", teamTypes);
			return this;
		}
	}

}



namespace GameSparks.Api.Responses
{
	/// <summary>
	/// One leaderboard row that inherits the generic row fields and adds Score, read from the row's
	/// own "Score" key.
	/// </summary>
	public class _LeaderboardEntry_UberScoreDaily : LeaderboardDataResponse._LeaderboardData{
		public _LeaderboardEntry_UberScoreDaily(GSData data) : base(data){}
		/// <summary>
		/// Typed long?, so callers must handle a null value rather than assume a number.
		/// </summary>
		public long? Score{
			get{
				return response.GetNumber("Score");
			}
		}

	}

	public class LeaderboardDataResponse_UberScoreDaily : LeaderboardDataResponse
	{
		public LeaderboardDataResponse_UberScoreDaily(GSData data) : base(data){}
		/// <summary>
		/// Each get builds a new enumerable over the "data" list, and the lambda wraps every
		/// element as a _LeaderboardEntry_UberScoreDaily, so repeated reads repeat the wrapping.
		/// </summary>
		public GSEnumerable<_LeaderboardEntry_UberScoreDaily> Data_UberScoreDaily{
			get{
				return new GSEnumerable<_LeaderboardEntry_UberScoreDaily>(response.GetObjectList("data"), (data) => {return new _LeaderboardEntry_UberScoreDaily(data);});
			}
		}

		public GSEnumerable<_LeaderboardEntry_UberScoreDaily> First_UberScoreDaily{
			get{
				return new GSEnumerable<_LeaderboardEntry_UberScoreDaily>(response.GetObjectList("first"), (data) => {return new _LeaderboardEntry_UberScoreDaily(data);});
			}
		}

		public GSEnumerable<_LeaderboardEntry_UberScoreDaily> Last_UberScoreDaily{
			get{
				return new GSEnumerable<_LeaderboardEntry_UberScoreDaily>(response.GetObjectList("last"), (data) => {return new _LeaderboardEntry_UberScoreDaily(data);});
			}
		}
	}
	
	/// <summary>
	/// Reads the same three keys with the same entry type, so code that walks rows can handle both
	/// response kinds alike.
	/// </summary>
	public class AroundMeLeaderboardResponse_UberScoreDaily : AroundMeLeaderboardResponse
	{
		public AroundMeLeaderboardResponse_UberScoreDaily(GSData data) : base(data){}
		public GSEnumerable<_LeaderboardEntry_UberScoreDaily> Data_UberScoreDaily{
			get{
				return new GSEnumerable<_LeaderboardEntry_UberScoreDaily>(response.GetObjectList("data"), (data) => {return new _LeaderboardEntry_UberScoreDaily(data);});
			}
		}

		public GSEnumerable<_LeaderboardEntry_UberScoreDaily> First_UberScoreDaily{
			get{
				return new GSEnumerable<_LeaderboardEntry_UberScoreDaily>(response.GetObjectList("first"), (data) => {return new _LeaderboardEntry_UberScoreDaily(data);});
			}
		}

		public GSEnumerable<_LeaderboardEntry_UberScoreDaily> Last_UberScoreDaily{
			get{
				return new GSEnumerable<_LeaderboardEntry_UberScoreDaily>(response.GetObjectList("last"), (data) => {return new _LeaderboardEntry_UberScoreDaily(data);});
			}
		}
	}
}
