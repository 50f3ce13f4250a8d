/*
 * Builds a plain event request with eventKey fixed to UberScore. It sends a numeric Score and a CC
 * string through chainable setters and wraps the reply as a LogEventResponse.
 */
using GameSparks.Core;

namespace GameSparks.Api.Requests{
	public class LogEventRequest_UberScore : GSTypedRequest<LogEventRequest_UberScore, LogEventResponse>
	{
		public LogEventRequest_UberScore() : 
				base("LogEventRequest")
		{
			request.AddString("eventKey", "UberScore");
		}
		
		protected override GSTypedResponse BuildResponse(GSObject response)
		{
			// The as cast gives null when the reply is not a GSData.
			return new LogEventResponse(response as GSData);
		}

		/// <summary>
		/// Score goes through AddNumber, while CC below goes through AddString.
		/// </summary>
		public LogEventRequest_UberScore Set_Score( long value )
		{
			request.AddNumber("Score", value);
			return this;
		}
			
		public LogEventRequest_UberScore Set_CC( string value )
		{
			request.AddString("CC", value);
			return this;
		}
	}
}
