/*
 * Builds a plain event request with eventKey fixed to Profile. Its one chainable setter adds a
 * ProfileId string, and the reply is wrapped as a LogEventResponse.
 */
using GameSparks.Core;

namespace GameSparks.Api.Requests{
	public class LogEventRequest_Profile : GSTypedRequest<LogEventRequest_Profile, LogEventResponse>
	{
		public LogEventRequest_Profile() : 
				base("LogEventRequest")
		{
			request.AddString("eventKey", "Profile");
		}
		
		protected override GSTypedResponse BuildResponse(GSObject response)
		{
			// The as cast passes null when the reply is not a GSData.
			return new LogEventResponse(response as GSData);
		}

		public LogEventRequest_Profile Set_ProfileId( string value )
		{
			request.AddString("ProfileId", value);
			return this;
		}
	}
}
