/*
 * Builds a challenge-scoped event request whose eventKey is fixed to PostLogin. It carries a
 * challengeInstanceId, the BuildTarget and BuildVersion strings and a numeric ControllerMethod,
 * each added by a setter that returns this. The reply is wrapped as a LogChallengeEventResponse.
 */
using GameSparks.Core;

namespace GameSparks.Api.Requests{
	public class LogChallengeEventRequest_PostLogin : GSTypedRequest<LogChallengeEventRequest_PostLogin, LogChallengeEventResponse>
	{
		public LogChallengeEventRequest_PostLogin() : 
				base("LogChallengeEventRequest")
		{
			request.AddString("eventKey", "PostLogin");
		}
		
		protected override GSTypedResponse BuildResponse(GSObject response)
		{
			// The as cast yields null for a reply object that is not a GSData.
			return new LogChallengeEventResponse(response as GSData);
		}

		public LogChallengeEventRequest_PostLogin SetChallengeInstanceId(string challengeInstanceId)
		{
			request.AddString("challengeInstanceId", challengeInstanceId);
			return this;
		}

		public LogChallengeEventRequest_PostLogin Set_BuildTarget( string value )
		{
			request.AddString("BuildTarget", value);
			return this;
		}
			
		public LogChallengeEventRequest_PostLogin Set_BuildVersion( string value )
		{
			request.AddString("BuildVersion", value);
			return this;
		}
			
		/// <summary>
		/// ControllerMethod goes through AddNumber, so it is sent as a number, unlike the two build
		/// strings.
		/// </summary>
		public LogChallengeEventRequest_PostLogin Set_ControllerMethod( long value )
		{
			request.AddNumber("ControllerMethod", value);
			return this;
		}
	}
}
