/*
 * Builds a challenge-scoped event request with eventKey fixed to Follow. It adds a
 * challengeInstanceId, a FollowId string and an Unfollow number, and each setter returns this for
 * chaining. The reply is wrapped as a generic LogChallengeEventResponse.
 */
using GameSparks.Core;

namespace GameSparks.Api.Requests{
	public class LogChallengeEventRequest_Follow : GSTypedRequest<LogChallengeEventRequest_Follow, LogChallengeEventResponse>
	{
		public LogChallengeEventRequest_Follow() : 
				base("LogChallengeEventRequest")
		{
			request.AddString("eventKey", "Follow");
		}
		
		protected override GSTypedResponse BuildResponse(GSObject response)
		{
			// The as cast passes null when the reply object is not a GSData.
			return new LogChallengeEventResponse(response as GSData);
		}

		public LogChallengeEventRequest_Follow SetChallengeInstanceId(string challengeInstanceId)
		{
			request.AddString("challengeInstanceId", challengeInstanceId);
			return this;
		}

		public LogChallengeEventRequest_Follow Set_FollowId( string value )
		{
			request.AddString("FollowId", value);
			return this;
		}
			
		/// <summary>
		/// Unfollow is sent as a number, not a boolean, so callers pass a long.
		/// </summary>
		public LogChallengeEventRequest_Follow Set_Unfollow( long value )
		{
			request.AddNumber("Unfollow", value);
			return this;
		}
	}
}
