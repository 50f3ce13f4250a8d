/*
 * Builds a plain event request with eventKey fixed to Follow. It sets a FollowId string and a
 * numeric Unfollow through chainable setters, and the reply is wrapped as a LogEventResponse.
 */
using GameSparks.Core;

namespace GameSparks.Api.Requests{
	public class LogEventRequest_Follow : GSTypedRequest<LogEventRequest_Follow, LogEventResponse>
	{
		public LogEventRequest_Follow() : 
				base("LogEventRequest")
		{
			request.AddString("eventKey", "Follow");
		}
		
		protected override GSTypedResponse BuildResponse(GSObject response)
		{
			// The as cast passes null for a reply that is not a GSData.
			return new LogEventResponse(response as GSData);
		}

		public LogEventRequest_Follow Set_FollowId( string value )
		{
			request.AddString("FollowId", value);
			return this;
		}
			
		/// <summary>
		/// Unfollow is sent as a number, so callers pass a long rather than a boolean.
		/// </summary>
		public LogEventRequest_Follow Set_Unfollow( long value )
		{
			request.AddNumber("Unfollow", value);
			return this;
		}
	}
}
