/*
 * Builds a plain event request with eventKey fixed to PostLogin. It carries the BuildTarget and
 * BuildVersion strings and a numeric ControllerMethod, and each setter returns this. The reply is
 * wrapped as a LogEventResponse.
 */
using GameSparks.Core;

namespace GameSparks.Api.Requests{
	public class LogEventRequest_PostLogin : GSTypedRequest<LogEventRequest_PostLogin, LogEventResponse>
	{
		public LogEventRequest_PostLogin() : 
				base("LogEventRequest")
		{
			request.AddString("eventKey", "PostLogin");
		}
		
		protected override GSTypedResponse BuildResponse(GSObject response)
		{
			// The as cast yields null when the reply is not a GSData.
			return new LogEventResponse(response as GSData);
		}

		public LogEventRequest_PostLogin Set_BuildTarget( string value )
		{
			request.AddString("BuildTarget", value);
			return this;
		}
			
		public LogEventRequest_PostLogin Set_BuildVersion( string value )
		{
			request.AddString("BuildVersion", value);
			return this;
		}
			
		/// <summary>
		/// Sent through AddNumber, so ControllerMethod travels as a number.
		/// </summary>
		public LogEventRequest_PostLogin Set_ControllerMethod( long value )
		{
			request.AddNumber("ControllerMethod", value);
			return this;
		}
	}
}
