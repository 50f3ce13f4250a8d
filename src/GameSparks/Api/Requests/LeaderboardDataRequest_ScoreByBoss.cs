/*
 * Builds a leaderboard data request fixed to the ScoreByBoss board and gives its reply a
 * board-specific type. It differs from the around-me request in adding challengeInstanceId and
 * offset setters. The constructor sends the generic request name to the base class and stores the
 * board code. Each setter writes one key into the inherited payload and returns this.
 * BuildResponse wraps the reply in the ScoreByBoss data response.
 */
using System.Collections.Generic;
using GameSparks.Core;
using GameSparks.Api.Responses;

namespace GameSparks.Api.Requests
{
	public class LeaderboardDataRequest_ScoreByBoss : GSTypedRequest<LeaderboardDataRequest_ScoreByBoss, LeaderboardDataResponse_ScoreByBoss>
	{
		public LeaderboardDataRequest_ScoreByBoss() : 
			base("LeaderboardDataRequest")
		{
			// Because it is fixed here, callers never need to supply the board code, and the typed
			// response always matches this board.
			request.AddString("leaderboardShortCode", "ScoreByBoss");
		}
		
		/// <summary>
		/// Overrides the base class's reply factory so the data arrives as ScoreByBoss entries.
		/// </summary>
		protected override GSTypedResponse BuildResponse(GSObject response)
		{
			return new LeaderboardDataResponse_ScoreByBoss(response);
		}

		/// <summary>
		/// Sent as a string under challengeInstanceId. Like the other setters, it returns this so
		/// calls can be chained.
		/// </summary>
		public LeaderboardDataRequest_ScoreByBoss SetChallengeInstanceId( string challengeInstanceId)						
		{
			request.AddString( "challengeInstanceId", challengeInstanceId );
			return this;
		}

		public LeaderboardDataRequest_ScoreByBoss SetEntryCount( long entryCount)						
		{
			request.AddNumber( "entryCount", entryCount );
			return this;
		}

		public LeaderboardDataRequest_ScoreByBoss SetFriendIds( List<string> friendIds)						
		{
			request.AddStringList( "friendIds", friendIds );
			return this;
		}

		public LeaderboardDataRequest_ScoreByBoss SetIncludeFirst( long includeFirst)						
		{
			request.AddNumber( "includeFirst", includeFirst );
			return this;
		}

		public LeaderboardDataRequest_ScoreByBoss SetIncludeLast( long includeLast)						
		{
			request.AddNumber( "includeLast", includeLast );
			return this;
		}

		/// <summary>
		/// Written as a number under the offset key. The around-me request for the same board has
		/// no setter for this key.
		/// </summary>
		public LeaderboardDataRequest_ScoreByBoss SetOffset( long offset)						
		{
			request.AddNumber( "offset", offset );
			return this;
		}

		public LeaderboardDataRequest_ScoreByBoss SetSocial( bool social)						
		{
			request.AddBoolean( "social", social );
			return this;
		}

		public LeaderboardDataRequest_ScoreByBoss SetTeamIds( List<string> teamIds)						
		{
			request.AddStringList( "teamIds", teamIds );
			return this;
		}

		public LeaderboardDataRequest_ScoreByBoss SetTeamTypes( List<string> teamTypes)						
		{
			request.AddStringList( "teamTypes", teamTypes );
			return this;
		}
	}
}
