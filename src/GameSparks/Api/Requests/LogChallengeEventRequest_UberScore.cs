/*
 * Builds a challenge-scoped event request with eventKey fixed to UberScore. The setters add a
 * challengeInstanceId, a numeric Score and a CC string, each returning this for chaining. The
 * reply is wrapped as a LogChallengeEventResponse.
 */
using GameSparks.Core;

namespace GameSparks.Api.Requests{
	public class LogChallengeEventRequest_UberScore : GSTypedRequest<LogChallengeEventRequest_UberScore, LogChallengeEventResponse>
	{
		public LogChallengeEventRequest_UberScore() : 
				base("LogChallengeEventRequest")
		{
			request.AddString("eventKey", "UberScore");
		}
		
		protected override GSTypedResponse BuildResponse(GSObject response)
		{
			// The as cast gives null when the reply object is not a GSData.
			return new LogChallengeEventResponse(response as GSData);
		}

		public LogChallengeEventRequest_UberScore SetChallengeInstanceId(string challengeInstanceId)
		{
			request.AddString("challengeInstanceId", challengeInstanceId);
			return this;
		}

		/// <summary>
		/// Score is sent as a number, and CC below is sent as a string.
		/// </summary>
		public LogChallengeEventRequest_UberScore Set_Score( long value )
		{
			request.AddNumber("Score", value);
			return this;
		}
			
		public LogChallengeEventRequest_UberScore Set_CC( string value )
		{
			request.AddString("CC", value);
			return this;
		}
	}
}
