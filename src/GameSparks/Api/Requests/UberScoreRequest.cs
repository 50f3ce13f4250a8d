/*
 * Typed requests and responses for the leaderboard with short code "UberScore". Its structure
 * matches the daily and weekly variants, and only the short code and type names differ. A request
 * sets its short code at construction and collects optional fields through chained setters. It
 * then converts the server reply into a response whose entry lists carry a Score. The around-me
 * request lacks the challenge instance and offset setters that the data request has.
 */
using GameSparks.Core;
using GameSparks.Api.Requests;
using GameSparks.Api.Responses;


namespace GameSparks.Api.Requests
{
	//Request 
	public class LeaderboardDataRequest_UberScore : GSTypedRequest<LeaderboardDataRequest_UberScore, LeaderboardDataResponse_UberScore>
	{
		/// <summary>
		/// The base receives "LeaderboardDataRequest" as the server request type, and the fixed
		/// short code follows so the board is never left unset.
		/// </summary>
		public LeaderboardDataRequest_UberScore() : 
				base("LeaderboardDataRequest"){
			request.AddString ("leaderboardShortCode", "UberScore");
		}
		
		/// <summary>
		/// Supplies the typed response. Without this override the caller would not get
		/// LeaderboardDataResponse_UberScore and its Score accessors.
		/// </summary>
		protected override GSTypedResponse BuildResponse(GSObject response)
		{
			return new LeaderboardDataResponse_UberScore(response);
		}
		/// <summary>
		/// Setters share one pattern: add a single key, then return this. A chain such as
		/// SetOffset(20).SetEntryCount(5) adds offset 20 and entryCount 5 to the request.
		/// </summary>
		public LeaderboardDataRequest_UberScore SetChallengeInstanceId( string challengeInstanceId )
		{
			request.AddString("challengeInstanceId", challengeInstanceId);
			return this;
		}

		public LeaderboardDataRequest_UberScore SetEntryCount( long entryCount )
		{
			request.AddNumber("entryCount", entryCount);
			return this;
		}

		public LeaderboardDataRequest_UberScore SetFriendIds( System.Collections.Generic.List<string> friendIds )
		{
			request.AddStringList("friendIds", friendIds);
			return this;
		}

		public LeaderboardDataRequest_UberScore SetIncludeFirst( long includeFirst )
		{
			request.AddNumber("includeFirst", includeFirst);
			return this;
		}

		public LeaderboardDataRequest_UberScore SetIncludeLast( long includeLast )
		{
			request.AddNumber("includeLast", includeLast);
			return this;
		}

		public LeaderboardDataRequest_UberScore SetOffset( long offset )
		{
			request.AddNumber("offset", offset);
			return this;
		}

		public LeaderboardDataRequest_UberScore SetSocial( bool social )
		{
			request.AddBoolean("social", social);
			return this;
		}

		public LeaderboardDataRequest_UberScore SetTeamIds( System.Collections.Generic.List<string> teamIds )
		{
			request.AddStringList("teamIds", teamIds);
			return this;
		}

		public LeaderboardDataRequest_UberScore SetTeamTypes( System.Collections.Generic.List<string> teamTypes )
		{
			request.AddStringList("teamTypes", teamTypes);
			return this;
		}
	}
		
	
	//Request 
	public class AroundMeLeaderboardRequest_UberScore : GSTypedRequest<AroundMeLeaderboardRequest_UberScore, AroundMeLeaderboardResponse_UberScore>
	{
		/// <summary>
		/// Uses the "AroundMeLeaderboardRequest" type with the same fixed short code; offset and
		/// challenge instance cannot be set here.
		/// </summary>
		public AroundMeLeaderboardRequest_UberScore() : 
				base("AroundMeLeaderboardRequest"){
			request.AddString ("leaderboardShortCode", "UberScore");
		}
		
		/// <summary>
		/// Returns AroundMeLeaderboardResponse_UberScore, which uses the same entry class as the
		/// data response.
		/// </summary>
		protected override GSTypedResponse BuildResponse(GSObject response)
		{
			return new AroundMeLeaderboardResponse_UberScore(response);
		}
		public AroundMeLeaderboardRequest_UberScore SetEntryCount( long entryCount )
		{
			request.AddNumber("entryCount", entryCount);
			return this;
		}

		public AroundMeLeaderboardRequest_UberScore SetFriendIds( System.Collections.Generic.List<string> friendIds )
		{
			request.AddStringList("friendIds", friendIds);
			return this;
		}

		public AroundMeLeaderboardRequest_UberScore SetIncludeFirst( long includeFirst )
		{
			request.AddNumber("includeFirst", includeFirst);
			return this;
		}

		public AroundMeLeaderboardRequest_UberScore SetIncludeLast( long includeLast )
		{
			request.AddNumber("includeLast", includeLast);
			return this;
		}

		public AroundMeLeaderboardRequest_UberScore SetSocial( bool social )
		{
			request.AddBoolean("social", social);
			return this;
		}

		public AroundMeLeaderboardRequest_UberScore SetTeamIds( System.Collections.Generic.List<string> teamIds )
		{
			request.AddStringList("teamIds", teamIds);
			return this;
		}

		public AroundMeLeaderboardRequest_UberScore SetTeamTypes( System.Collections.Generic.List<string> teamTypes )
		{
			request.AddStringList("teamTypes", teamTypes);
			return this;
		}
	}

}



namespace GameSparks.Api.Responses
{
	/// <summary>
	/// Row type that adds a nullable Score, taken from the "Score" key, to the inherited generic
	/// row.
	/// </summary>
	public class _LeaderboardEntry_UberScore : LeaderboardDataResponse._LeaderboardData{
		public _LeaderboardEntry_UberScore(GSData data) : base(data){}
		public long? Score{
			get{
				return response.GetNumber("Score");
			}
		}

	}

	public class LeaderboardDataResponse_UberScore : LeaderboardDataResponse
	{
		public LeaderboardDataResponse_UberScore(GSData data) : base(data){}
		/// <summary>
		/// A new wrapper is created on every access. Its lambda maps each raw element of "data" to
		/// a _LeaderboardEntry_UberScore.
		/// </summary>
		public GSEnumerable<_LeaderboardEntry_UberScore> Data_UberScore{
			get{
				return new GSEnumerable<_LeaderboardEntry_UberScore>(response.GetObjectList("data"), (data) => {return new _LeaderboardEntry_UberScore(data);});
			}
		}

		public GSEnumerable<_LeaderboardEntry_UberScore> First_UberScore{
			get{
				return new GSEnumerable<_LeaderboardEntry_UberScore>(response.GetObjectList("first"), (data) => {return new _LeaderboardEntry_UberScore(data);});
			}
		}

		public GSEnumerable<_LeaderboardEntry_UberScore> Last_UberScore{
			get{
				return new GSEnumerable<_LeaderboardEntry_UberScore>(response.GetObjectList("last"), (data) => {return new _LeaderboardEntry_UberScore(data);});
			}
		}
	}
	
	/// <summary>
	/// Offers the same Data, First and Last accessors over the same keys, so row handling code
	/// works for both responses.
	/// </summary>
	public class AroundMeLeaderboardResponse_UberScore : AroundMeLeaderboardResponse
	{
		public AroundMeLeaderboardResponse_UberScore(GSData data) : base(data){}
		public GSEnumerable<_LeaderboardEntry_UberScore> Data_UberScore{
			get{
				return new GSEnumerable<_LeaderboardEntry_UberScore>(response.GetObjectList("data"), (data) => {return new _LeaderboardEntry_UberScore(data);});
			}
		}

		public GSEnumerable<_LeaderboardEntry_UberScore> First_UberScore{
			get{
				return new GSEnumerable<_LeaderboardEntry_UberScore>(response.GetObjectList("first"), (data) => {return new _LeaderboardEntry_UberScore(data);});
			}
		}

		public GSEnumerable<_LeaderboardEntry_UberScore> Last_UberScore{
			get{
				return new GSEnumerable<_LeaderboardEntry_UberScore>(response.GetObjectList("last"), (data) => {return new _LeaderboardEntry_UberScore(data);});
			}
		}
	}
}
