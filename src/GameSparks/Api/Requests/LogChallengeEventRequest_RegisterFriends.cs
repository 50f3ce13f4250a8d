/*
 * Builds a challenge-scoped event request with eventKey fixed to RegisterFriends. The setters add
 * a challengeInstanceId, a FriendNames object and a Method string, and each returns this. The
 * reply is wrapped as a LogChallengeEventResponse.
 */
using GameSparks.Core;

namespace GameSparks.Api.Requests{
	public class LogChallengeEventRequest_RegisterFriends : GSTypedRequest<LogChallengeEventRequest_RegisterFriends, LogChallengeEventResponse>
	{
		public LogChallengeEventRequest_RegisterFriends() : 
				base("LogChallengeEventRequest")
		{
			request.AddString("eventKey", "RegisterFriends");
		}
		
		protected override GSTypedResponse BuildResponse(GSObject response)
		{
			// When the reply is not a GSData, the as cast hands null to the response constructor.
			return new LogChallengeEventResponse(response as GSData);
		}

		public LogChallengeEventRequest_RegisterFriends SetChallengeInstanceId(string challengeInstanceId)
		{
			request.AddString("challengeInstanceId", challengeInstanceId);
			return this;
		}

		/// <summary>
		/// FriendNames is added as a nested GSData object through AddObject, not as a string or a
		/// list.
		/// </summary>
		public LogChallengeEventRequest_RegisterFriends Set_FriendNames( GSData value )
		{
			request.AddObject("FriendNames", value);
			return this;
		}
			
		public LogChallengeEventRequest_RegisterFriends Set_Method( string value )
		{
			request.AddString("Method", value);
			return this;
		}
	}
}
