/*
 * Builds a plain event request with eventKey fixed to GetScores. It sends a BoardId string plus
 * FromRank, ToRank, Friends and AroundMe as numbers. Each setter returns this, and the reply is
 * wrapped as a LogEventResponse.
 */
using GameSparks.Core;

namespace GameSparks.Api.Requests{
	public class LogEventRequest_GetScores : GSTypedRequest<LogEventRequest_GetScores, LogEventResponse>
	{
		public LogEventRequest_GetScores() : 
				base("LogEventRequest")
		{
			request.AddString("eventKey", "GetScores");
		}
		
		protected override GSTypedResponse BuildResponse(GSObject response)
		{
			// A reply that is not a GSData becomes null through the as cast.
			return new LogEventResponse(response as GSData);
		}

		public LogEventRequest_GetScores Set_BoardId( string value )
		{
			request.AddString("BoardId", value);
			return this;
		}
			
		public LogEventRequest_GetScores Set_FromRank( long value )
		{
			request.AddNumber("FromRank", value);
			return this;
		}
			
		public LogEventRequest_GetScores Set_ToRank( long value )
		{
			request.AddNumber("ToRank", value);
			return this;
		}
			
		/// <summary>
		/// Friends and AroundMe use AddNumber, like the rank keys, so callers pass long values.
		/// </summary>
		public LogEventRequest_GetScores Set_Friends( long value )
		{
			request.AddNumber("Friends", value);
			return this;
		}
			
		public LogEventRequest_GetScores Set_AroundMe( long value )
		{
			request.AddNumber("AroundMe", value);
			return this;
		}
	}
}
