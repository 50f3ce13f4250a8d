/*
 * Builds a challenge-scoped event request with eventKey fixed to Profile. It adds a
 * challengeInstanceId and a ProfileId string through setters that return this. The reply is
 * wrapped in a LogChallengeEventResponse.
 */
using GameSparks.Core;

namespace GameSparks.Api.Requests{
	public class LogChallengeEventRequest_Profile : GSTypedRequest<LogChallengeEventRequest_Profile, LogChallengeEventResponse>
	{
		public LogChallengeEventRequest_Profile() : 
				base("LogChallengeEventRequest")
		{
			request.AddString("eventKey", "Profile");
		}
		
		protected override GSTypedResponse BuildResponse(GSObject response)
		{
			// The as cast passes null on when the reply is not a GSData.
			return new LogChallengeEventResponse(response as GSData);
		}

		public LogChallengeEventRequest_Profile SetChallengeInstanceId(string challengeInstanceId)
		{
			request.AddString("challengeInstanceId", challengeInstanceId);
			return this;
		}

		public LogChallengeEventRequest_Profile Set_ProfileId( string value )
		{
			request.AddString("ProfileId", value);
			return this;
		}
	}
}
