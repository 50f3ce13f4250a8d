/*
 * Builds a challenge-scoped event request with eventKey fixed to GetScores. The setters add
 * challengeInstanceId, a BoardId string and four numeric keys: FromRank, ToRank, Friends and
 * AroundMe. Each setter returns this so calls can be chained. The reply is wrapped as a generic
 * LogChallengeEventResponse.
 */
using GameSparks.Core;

namespace GameSparks.Api.Requests{
	public class LogChallengeEventRequest_GetScores : GSTypedRequest<LogChallengeEventRequest_GetScores, LogChallengeEventResponse>
	{
		public LogChallengeEventRequest_GetScores() : 
				base("LogChallengeEventRequest")
		{
			request.AddString("eventKey", "GetScores");
		}
		
		protected override GSTypedResponse BuildResponse(GSObject response)
		{
			// Because of the as cast, a reply that is not a GSData reaches the response
			// constructor as null.
			return new LogChallengeEventResponse(response as GSData);
		}

		public LogChallengeEventRequest_GetScores SetChallengeInstanceId(string challengeInstanceId)
		{
			request.AddString("challengeInstanceId", challengeInstanceId);
			return this;
		}

		public LogChallengeEventRequest_GetScores Set_BoardId( string value )
		{
			request.AddString("BoardId", value);
			return this;
		}
			
		public LogChallengeEventRequest_GetScores Set_FromRank( long value )
		{
			request.AddNumber("FromRank", value);
			return this;
		}
			
		public LogChallengeEventRequest_GetScores Set_ToRank( long value )
		{
			request.AddNumber("ToRank", value);
			return this;
		}
			
		/// <summary>
		/// Friends and AroundMe are sent as numbers through AddNumber, like the two rank keys, so
		/// callers pass long values.
		/// </summary>
		public LogChallengeEventRequest_GetScores Set_Friends( long value )
		{
			request.AddNumber("Friends", value);
			return this;
		}
			
		public LogChallengeEventRequest_GetScores Set_AroundMe( long value )
		{
			request.AddNumber("AroundMe", value);
			return this;
		}
	}
}
