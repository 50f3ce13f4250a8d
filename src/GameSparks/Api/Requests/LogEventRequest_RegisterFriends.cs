/*
 * Builds a plain event request with eventKey fixed to RegisterFriends. It adds a FriendNames
 * object and a Method string through setters that return this. The reply is wrapped as a
 * LogEventResponse.
 */
using GameSparks.Core;

namespace GameSparks.Api.Requests{
	public class LogEventRequest_RegisterFriends : GSTypedRequest<LogEventRequest_RegisterFriends, LogEventResponse>
	{
		public LogEventRequest_RegisterFriends() : 
				base("LogEventRequest")
		{
			request.AddString("eventKey", "RegisterFriends");
		}
		
		protected override GSTypedResponse BuildResponse(GSObject response)
		{
			// The as cast hands null on for a reply that is not a GSData.
			return new LogEventResponse(response as GSData);
		}

		/// <summary>
		/// FriendNames is nested as a GSData object through AddObject.
		/// </summary>
		public LogEventRequest_RegisterFriends Set_FriendNames( GSData value )
		{
			request.AddObject("FriendNames", value);
			return this;
		}
			
		public LogEventRequest_RegisterFriends Set_Method( string value )
		{
			request.AddString("Method", value);
			return this;
		}
	}
}
