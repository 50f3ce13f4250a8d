/*
 * Builds a plain, non-challenge event request with eventKey fixed to ConnectSocial. The
 * constructor names LogEventRequest for the base class. The Token, Method and RemoteId setters
 * each add one string and return this.
 */
using GameSparks.Core;

namespace GameSparks.Api.Requests{
	public class LogEventRequest_ConnectSocial : GSTypedRequest<LogEventRequest_ConnectSocial, LogEventResponse>
	{
		public LogEventRequest_ConnectSocial() : 
				base("LogEventRequest")
		{
			request.AddString("eventKey", "ConnectSocial");
		}
		
		protected override GSTypedResponse BuildResponse(GSObject response)
		{
			// The as cast yields null when the reply is not a GSData.
			return new LogEventResponse(response as GSData);
		}

		/// <summary>
		/// These keys match the challenge variant, but there is no challengeInstanceId here.
		/// </summary>
		public LogEventRequest_ConnectSocial Set_Token( string value )
		{
			request.AddString("Token", value);
			return this;
		}
			
		public LogEventRequest_ConnectSocial Set_Method( string value )
		{
			request.AddString("Method", value);
			return this;
		}
			
		public LogEventRequest_ConnectSocial Set_RemoteId( string value )
		{
			request.AddString("RemoteId", value);
			return this;
		}
	}
}
