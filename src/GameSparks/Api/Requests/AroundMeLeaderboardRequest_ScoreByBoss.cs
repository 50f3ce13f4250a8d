/*
 * Builds an around-me leaderboard request that is always aimed at the ScoreByBoss board, and types
 * the server's reply for that board. The constructor hands the generic request name to the base
 * class and adds the board code. Each fluent setter writes one key into the inherited request
 * payload and returns the same instance. BuildResponse wraps the reply in the ScoreByBoss response
 * class.
 */
using System.Collections.Generic;
using GameSparks.Core;
using GameSparks.Api.Responses;
namespace GameSparks.Api.Requests{
	
	public class AroundMeLeaderboardRequest_ScoreByBoss : GSTypedRequest<AroundMeLeaderboardRequest_ScoreByBoss, AroundMeLeaderboardResponse_ScoreByBoss>
	{
		public AroundMeLeaderboardRequest_ScoreByBoss() : 
			base("AroundMeLeaderboardRequest")
		{
			// The board code is set in the constructor, so every instance targets ScoreByBoss and
			// matches the response type that BuildResponse creates.
			request.AddString("leaderboardShortCode", "ScoreByBoss");
		}
		
		/// <summary>
		/// Overrides the base class's factory for the reply so callers receive ScoreByBoss-typed
		/// entries instead of the generic response.
		/// </summary>
		protected override GSTypedResponse BuildResponse(GSObject response)
		{
			return new AroundMeLeaderboardResponse_ScoreByBoss(response);
		}	

		/// <summary>
		/// Every setter returns this, so settings can be chained in one expression before the
		/// request is sent.
		/// </summary>
		public AroundMeLeaderboardRequest_ScoreByBoss SetEntryCount( long entryCount)						
		{
			request.AddNumber( "entryCount", entryCount );
			return this;
		}

		public AroundMeLeaderboardRequest_ScoreByBoss SetFriendIds( List<string> friendIds)						
		{
			request.AddStringList( "friendIds", friendIds );
			return this;
		}

		public AroundMeLeaderboardRequest_ScoreByBoss SetIncludeFirst( long includeFirst)						
		{
			request.AddNumber( "includeFirst", includeFirst );
			return this;
		}

		public AroundMeLeaderboardRequest_ScoreByBoss SetIncludeLast( long includeLast)						
		{
			request.AddNumber( "includeLast", includeLast );
			return this;
		}

		public AroundMeLeaderboardRequest_ScoreByBoss SetSocial( bool social)						
		{
			request.AddBoolean( "social", social );
			return this;
		}

		public AroundMeLeaderboardRequest_ScoreByBoss SetTeamIds( List<string> teamIds)						
		{
			request.AddStringList( "teamIds", teamIds );
			return this;
		}

		public AroundMeLeaderboardRequest_ScoreByBoss SetTeamTypes( List<string> teamTypes)						
		{
			request.AddStringList( "teamTypes", teamTypes );
			return this;
		}
	}
}
