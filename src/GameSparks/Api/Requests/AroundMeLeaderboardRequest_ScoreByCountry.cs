/*
 * Builds an around-me leaderboard request fixed to the ScoreByCountry board and types the server's
 * reply for that board. The constructor passes the generic request name to the base class and adds
 * the board code. Each fluent setter stores one key in the inherited request payload and returns
 * the same object for chaining. BuildResponse then wraps whatever comes back in the ScoreByCountry
 * response class.
 */
using System.Collections.Generic;
using GameSparks.Core;
using GameSparks.Api.Responses;
namespace GameSparks.Api.Requests{
	
	public class AroundMeLeaderboardRequest_ScoreByCountry : GSTypedRequest<AroundMeLeaderboardRequest_ScoreByCountry, AroundMeLeaderboardResponse_ScoreByCountry>
	{
		public AroundMeLeaderboardRequest_ScoreByCountry() : 
			base("AroundMeLeaderboardRequest")
		{
			// The constructor writes the board code, so every instance queries ScoreByCountry,
			// which is the board the response class below expects.
			request.AddString("leaderboardShortCode", "ScoreByCountry");
		}
		
		/// <summary>
		/// Overrides the base class's reply factory so results come back as ScoreByCountry entries
		/// rather than the untyped leaderboard response.
		/// </summary>
		protected override GSTypedResponse BuildResponse(GSObject response)
		{
			return new AroundMeLeaderboardResponse_ScoreByCountry(response);
		}	

		/// <summary>
		/// The setters share one pattern: add a single key to the payload and return this for
		/// chaining.
		/// </summary>
		public AroundMeLeaderboardRequest_ScoreByCountry SetEntryCount( long entryCount)						
		{
			request.AddNumber( "entryCount", entryCount );
			return this;
		}

		public AroundMeLeaderboardRequest_ScoreByCountry SetFriendIds( List<string> friendIds)						
		{
			request.AddStringList( "friendIds", friendIds );
			return this;
		}

		public AroundMeLeaderboardRequest_ScoreByCountry SetIncludeFirst( long includeFirst)						
		{
			request.AddNumber( "includeFirst", includeFirst );
			return this;
		}

		public AroundMeLeaderboardRequest_ScoreByCountry SetIncludeLast( long includeLast)						
		{
			request.AddNumber( "includeLast", includeLast );
			return this;
		}

		public AroundMeLeaderboardRequest_ScoreByCountry SetSocial( bool social)						
		{
			request.AddBoolean( "social", social );
			return this;
		}

		public AroundMeLeaderboardRequest_ScoreByCountry SetTeamIds( List<string> teamIds)						
		{
			request.AddStringList( "teamIds", teamIds );
			return this;
		}

		public AroundMeLeaderboardRequest_ScoreByCountry SetTeamTypes( List<string> teamTypes)						
		{
			request.AddStringList( "teamTypes", teamTypes );
			return this;
		}
	}
}
