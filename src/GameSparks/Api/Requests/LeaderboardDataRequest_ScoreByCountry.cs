/*
 * Builds a leaderboard data request always aimed at the ScoreByCountry board and types the reply
 * for that board. It shares its setters with the ScoreByBoss version, including
 * challengeInstanceId and offset, which the around-me variant lacks. The constructor gives the
 * base class the generic request name and adds the board code. Each setter stores one payload key
 * and returns the same instance. BuildResponse wraps the reply as ScoreByCountry data.
 */
using System.Collections.Generic;
using GameSparks.Core;
using GameSparks.Api.Responses;

namespace GameSparks.Api.Requests
{
	public class LeaderboardDataRequest_ScoreByCountry : GSTypedRequest<LeaderboardDataRequest_ScoreByCountry, LeaderboardDataResponse_ScoreByCountry>
	{
		public LeaderboardDataRequest_ScoreByCountry() : 
			base("LeaderboardDataRequest")
		{
			// Fixing the board code in the constructor keeps every instance tied to
			// ScoreByCountry, the board that BuildResponse assumes.
			request.AddString("leaderboardShortCode", "ScoreByCountry");
		}
		
		/// <summary>
		/// Overrides the base class's reply factory so the result exposes ScoreByCountry entries
		/// instead of generic leaderboard data.
		/// </summary>
		protected override GSTypedResponse BuildResponse(GSObject response)
		{
			return new LeaderboardDataResponse_ScoreByCountry(response);
		}

		/// <summary>
		/// Adds challengeInstanceId as a string and returns this so further setters can follow in
		/// the same chain.
		/// </summary>
		public LeaderboardDataRequest_ScoreByCountry SetChallengeInstanceId( string challengeInstanceId)						
		{
			request.AddString( "challengeInstanceId", challengeInstanceId );
			return this;
		}

		public LeaderboardDataRequest_ScoreByCountry SetEntryCount( long entryCount)						
		{
			request.AddNumber( "entryCount", entryCount );
			return this;
		}

		public LeaderboardDataRequest_ScoreByCountry SetFriendIds( List<string> friendIds)						
		{
			request.AddStringList( "friendIds", friendIds );
			return this;
		}

		public LeaderboardDataRequest_ScoreByCountry SetIncludeFirst( long includeFirst)						
		{
			request.AddNumber( "includeFirst", includeFirst );
			return this;
		}

		public LeaderboardDataRequest_ScoreByCountry SetIncludeLast( long includeLast)						
		{
			request.AddNumber( "includeLast", includeLast );
			return this;
		}

		/// <summary>
		/// Written as a number under offset. This key is absent from the around-me requests.
		/// </summary>
		public LeaderboardDataRequest_ScoreByCountry SetOffset( long offset)						
		{
			request.AddNumber( "offset", offset );
			return this;
		}

		public LeaderboardDataRequest_ScoreByCountry SetSocial( bool social)						
		{
			request.AddBoolean( "social", social );
			return this;
		}

		public LeaderboardDataRequest_ScoreByCountry SetTeamIds( List<string> teamIds)						
		{
			request.AddStringList( "teamIds", teamIds );
			return this;
		}

		public LeaderboardDataRequest_ScoreByCountry SetTeamTypes( List<string> teamTypes)						
		{
			request.AddStringList( "teamTypes", teamTypes );
			return this;
		}
	}
}
