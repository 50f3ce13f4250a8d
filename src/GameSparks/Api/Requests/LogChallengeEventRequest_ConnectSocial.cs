/*
 * Builds a challenge-scoped event request whose eventKey is fixed to ConnectSocial. The
 * constructor names the generic LogChallengeEventRequest for the base class and sets the event
 * key. The setters add challengeInstanceId plus the event's Token, Method and RemoteId strings,
 * and each returns this.
 */
using GameSparks.Core;

namespace GameSparks.Api.Requests{
	public class LogChallengeEventRequest_ConnectSocial : GSTypedRequest<LogChallengeEventRequest_ConnectSocial, LogChallengeEventResponse>
	{
		public LogChallengeEventRequest_ConnectSocial() : 
				base("LogChallengeEventRequest")
		{
			request.AddString("eventKey", "ConnectSocial");
		}
		
		protected override GSTypedResponse BuildResponse(GSObject response)
		{
			// The as cast yields null when the reply is not a GSData, and the response constructor
			// then receives that null.
			return new LogChallengeEventResponse(response as GSData);
		}

		public LogChallengeEventRequest_ConnectSocial SetChallengeInstanceId(string challengeInstanceId)
		{
			request.AddString("challengeInstanceId", challengeInstanceId);
			return this;
		}

		/// <summary>
		/// The Set_ methods write keys spelled exactly as given, placed beside the fixed eventKey.
		/// </summary>
		public LogChallengeEventRequest_ConnectSocial Set_Token( string value )
		{
			request.AddString("Token", value);
			return this;
		}
			
		public LogChallengeEventRequest_ConnectSocial Set_Method( string value )
		{
			request.AddString("Method", value);
			return this;
		}
			
		public LogChallengeEventRequest_ConnectSocial Set_RemoteId( string value )
		{
			request.AddString("RemoteId", value);
			return this;
		}
	}
}
