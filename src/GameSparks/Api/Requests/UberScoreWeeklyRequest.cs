/*
 * Typed requests and responses for the leaderboard with short code "UberScoreWeekly". A request's
 * constructor picks the server request type and fixes the short code. Chained setters then add
 * optional fields to the inherited request object. BuildResponse wraps the raw reply in a matching
 * response type. Its "data", "first" and "last" accessors yield entries that expose a Score. The
 * around-me request accepts the same fields as the data request except challenge instance and
 * offset.
 */
using GameSparks.Core;
using GameSparks.Api.Requests;
using GameSparks.Api.Responses;


namespace GameSparks.Api.Requests
{
	//Request 
	public class LeaderboardDataRequest_UberScoreWeekly : GSTypedRequest<LeaderboardDataRequest_UberScoreWeekly, LeaderboardDataResponse_UberScoreWeekly>
	{
		/// <summary>
		/// The short code is stamped at construction, so this class can address only the
		/// UberScoreWeekly board.
		/// </summary>
		public LeaderboardDataRequest_UberScoreWeekly() : 
				base("LeaderboardDataRequest"){
			request.AddString ("leaderboardShortCode", "UberScoreWeekly");
		}
		
		/// <summary>
		/// Connects this request to LeaderboardDataResponse_UberScoreWeekly, so callers read rows
		/// through the typed entry with its Score property.
		/// </summary>
		protected override GSTypedResponse BuildResponse(GSObject response)
		{
			return new LeaderboardDataResponse_UberScoreWeekly(response);
		}
		/// <summary>
		/// Adds the challengeInstanceId key and returns this for chaining. Like every setter here,
		/// it only writes into the request object.
		/// </summary>
		public LeaderboardDataRequest_UberScoreWeekly SetChallengeInstanceId( string challengeInstanceId )
		{
			request.AddString("challengeInstanceId", challengeInstanceId);
			return this;
		}

		public LeaderboardDataRequest_UberScoreWeekly SetEntryCount( long entryCount )
		{
			request.AddNumber("entryCount", entryCount);
			return this;
		}

		public LeaderboardDataRequest_UberScoreWeekly SetFriendIds( System.Collections.Generic.List<string> friendIds )
		{
			request.AddStringList("friendIds", friendIds);
			return this;
		}

		/// <summary>
		/// includeFirst and includeLast are sent as numbers. A call such as
		/// SetIncludeFirst(3).SetIncludeLast(2) adds includeFirst 3 and includeLast 2.
		/// </summary>
		public LeaderboardDataRequest_UberScoreWeekly SetIncludeFirst( long includeFirst )
		{
			request.AddNumber("includeFirst", includeFirst);
			return this;
		}

		public LeaderboardDataRequest_UberScoreWeekly SetIncludeLast( long includeLast )
		{
			request.AddNumber("includeLast", includeLast);
			return this;
		}

		public LeaderboardDataRequest_UberScoreWeekly SetOffset( long offset )
		{
			request.AddNumber("offset", offset);
			return this;
		}

		public LeaderboardDataRequest_UberScoreWeekly SetSocial( bool social )
		{
			request.AddBoolean("social", social);
			return this;
		}

		public LeaderboardDataRequest_UberScoreWeekly SetTeamIds( System.Collections.Generic.List<string> teamIds )
		{
			request.AddStringList("teamIds", teamIds);
			return this;
		}

		public LeaderboardDataRequest_UberScoreWeekly SetTeamTypes( System.Collections.Generic.List<string> teamTypes )
		{
			request.AddStringList("teamTypes", teamTypes);
			return this;
		}
	}
		
	
	//Request 
	public class AroundMeLeaderboardRequest_UberScoreWeekly : GSTypedRequest<AroundMeLeaderboardRequest_UberScoreWeekly, AroundMeLeaderboardResponse_UberScoreWeekly>
	{
		/// <summary>
		/// Around-me variant: same short code, but no challenge instance or offset setter exists on
		/// this class.
		/// </summary>
		public AroundMeLeaderboardRequest_UberScoreWeekly() : 
				base("AroundMeLeaderboardRequest"){
			request.AddString ("leaderboardShortCode", "UberScoreWeekly");
		}
		
		/// <summary>
		/// Wraps the reply as AroundMeLeaderboardResponse_UberScoreWeekly, which shares the entry
		/// type with the data response.
		/// </summary>
		protected override GSTypedResponse BuildResponse(GSObject response)
		{
			return new AroundMeLeaderboardResponse_UberScoreWeekly(response);
		}
		public AroundMeLeaderboardRequest_UberScoreWeekly SetEntryCount( long entryCount )
		{
			request.AddNumber("entryCount", entryCount);
			return this;
		}

		public AroundMeLeaderboardRequest_UberScoreWeekly SetFriendIds( System.Collections.Generic.List<string> friendIds )
		{
			request.AddStringList("friendIds", friendIds);
			return this;
		}

		public AroundMeLeaderboardRequest_UberScoreWeekly SetIncludeFirst( long includeFirst )
		{
			request.AddNumber("includeFirst", includeFirst);
			return this;
		}

		public AroundMeLeaderboardRequest_UberScoreWeekly SetIncludeLast( long includeLast )
		{
			request.AddNumber("includeLast", includeLast);
			return this;
		}

		public AroundMeLeaderboardRequest_UberScoreWeekly SetSocial( bool social )
		{
			request.AddBoolean("social", social);
			return this;
		}

		public AroundMeLeaderboardRequest_UberScoreWeekly SetTeamIds( System.Collections.Generic.List<string> teamIds )
		{
			request.AddStringList("teamIds", teamIds);
			return this;
		}

		public AroundMeLeaderboardRequest_UberScoreWeekly SetTeamTypes( System.Collections.Generic.List<string> teamTypes )
		{
			request.AddStringList("teamTypes", teamTypes);
			return this;
		}
	}

}



namespace GameSparks.Api.Responses
{
	/// <summary>
	/// Weekly row type that adds a nullable Score, read from the "Score" key, to the inherited row
	/// fields.
	/// </summary>
	public class _LeaderboardEntry_UberScoreWeekly : LeaderboardDataResponse._LeaderboardData{
		public _LeaderboardEntry_UberScoreWeekly(GSData data) : base(data){}
		public long? Score{
			get{
				return response.GetNumber("Score");
			}
		}

	}

	public class LeaderboardDataResponse_UberScoreWeekly : LeaderboardDataResponse
	{
		public LeaderboardDataResponse_UberScoreWeekly(GSData data) : base(data){}
		/// <summary>
		/// Builds a fresh enumerable over the "data" list on each access. The lambda turns each
		/// element into a _LeaderboardEntry_UberScoreWeekly.
		/// </summary>
		public GSEnumerable<_LeaderboardEntry_UberScoreWeekly> Data_UberScoreWeekly{
			get{
				return new GSEnumerable<_LeaderboardEntry_UberScoreWeekly>(response.GetObjectList("data"), (data) => {return new _LeaderboardEntry_UberScoreWeekly(data);});
			}
		}

		public GSEnumerable<_LeaderboardEntry_UberScoreWeekly> First_UberScoreWeekly{
			get{
				return new GSEnumerable<_LeaderboardEntry_UberScoreWeekly>(response.GetObjectList("first"), (data) => {return new _LeaderboardEntry_UberScoreWeekly(data);});
			}
		}

		public GSEnumerable<_LeaderboardEntry_UberScoreWeekly> Last_UberScoreWeekly{
			get{
				return new GSEnumerable<_LeaderboardEntry_UberScoreWeekly>(response.GetObjectList("last"), (data) => {return new _LeaderboardEntry_UberScoreWeekly(data);});
			}
		}
	}
	
	/// <summary>
	/// Mirrors the data response accessors and keys exactly, so row handling code can accept either
	/// response kind.
	/// </summary>
	public class AroundMeLeaderboardResponse_UberScoreWeekly : AroundMeLeaderboardResponse
	{
		public AroundMeLeaderboardResponse_UberScoreWeekly(GSData data) : base(data){}
		public GSEnumerable<_LeaderboardEntry_UberScoreWeekly> Data_UberScoreWeekly{
			get{
				return new GSEnumerable<_LeaderboardEntry_UberScoreWeekly>(response.GetObjectList("data"), (data) => {return new _LeaderboardEntry_UberScoreWeekly(data);});
			}
		}

		public GSEnumerable<_LeaderboardEntry_UberScoreWeekly> First_UberScoreWeekly{
			get{
				return new GSEnumerable<_LeaderboardEntry_UberScoreWeekly>(response.GetObjectList("first"), (data) => {return new _LeaderboardEntry_UberScoreWeekly(data);});
			}
		}

		public GSEnumerable<_LeaderboardEntry_UberScoreWeekly> Last_UberScoreWeekly{
			get{
				return new GSEnumerable<_LeaderboardEntry_UberScoreWeekly>(response.GetObjectList("last"), (data) => {return new _LeaderboardEntry_UberScoreWeekly(data);});
			}
		}
	}
}
