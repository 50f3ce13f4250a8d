/*
 * Stand-in for the GameSparks SDK's built-in requests that the game sends; the SDK is not here. Each one
 * only fills its request data; GSServer answers it.
 */
using System.Collections.Generic;
using UnityEngine;
using GameSparks.Core;
using GameSparks.Api.Responses;

namespace GameSparks.Api.Requests {

	public class DeviceAuthenticationRequest : GSTypedRequest<DeviceAuthenticationRequest, AuthenticationResponse> {
		public DeviceAuthenticationRequest() : base("DeviceAuthenticationRequest") {
			request.AddString("deviceId", SystemInfo.deviceUniqueIdentifier);
		}
	}

	public class AuthenticationRequest : GSTypedRequest<AuthenticationRequest, AuthenticationResponse> {
		public AuthenticationRequest() : base("AuthenticationRequest") {
		}

		public AuthenticationRequest SetUserName(string userName) { request.AddString("userName", userName); return this; }
		public AuthenticationRequest SetPassword(string password) { request.AddString("password", password); return this; }
	}

	/// <summary>
	/// GSServer has no case for this request: with no session it answers the authentication
	/// NOTAUTHORIZED error, and with one it answers empty data and leaves userId as it was, where
	/// the GameSparks service would log the player in with the Facebook token.
	/// </summary>
	public class FacebookConnectRequest : GSTypedRequest<FacebookConnectRequest, AuthenticationResponse> {
		public FacebookConnectRequest() : base("FacebookConnectRequest") {
		}

		public FacebookConnectRequest SetAccessToken(string accessToken) { request.AddString("accessToken", accessToken); return this; }
		public FacebookConnectRequest SetSwitchIfPossible(bool switchIfPossible) { request.AddBoolean("switchIfPossible", switchIfPossible); return this; }
	}

	public class ChangeUserDetailsRequest : GSTypedRequest<ChangeUserDetailsRequest, ChangeUserDetailsResponse> {
		public ChangeUserDetailsRequest() : base("ChangeUserDetailsRequest") {
		}

		public ChangeUserDetailsRequest SetDisplayName(string displayName) { request.AddString("displayName", displayName); return this; }
		public ChangeUserDetailsRequest SetUserName(string userName) { request.AddString("userName", userName); return this; }
		public ChangeUserDetailsRequest SetNewPassword(string newPassword) { request.AddString("newPassword", newPassword); return this; }
	}

	/// <summary>Event attributes sit beside "eventKey" in the request, as the project's LogEventRequest_* classes put them.</summary>
	public class LogEventRequest : GSTypedRequest<LogEventRequest, LogEventResponse> {
		public LogEventRequest() : base("LogEventRequest") {
		}

		public LogEventRequest SetEventKey(string eventKey) { request.AddString("eventKey", eventKey); return this; }
		public LogEventRequest SetEventAttribute(string name, object value) { request.Add(name, value); return this; }
	}

	public class ListGameFriendsRequest : GSTypedRequest<ListGameFriendsRequest, ListGameFriendsResponse> {
		public ListGameFriendsRequest() : base("ListGameFriendsRequest") {
		}
	}

	public class PushRegistrationRequest : GSTypedRequest<PushRegistrationRequest, PushRegistrationResponse> {
		public PushRegistrationRequest() : base("PushRegistrationRequest") {
		}

		/// <summary>
		/// GSServer answers this with empty data, so RegistrationId comes back null.
		/// </summary>
		public PushRegistrationRequest SetPushId(string pushId) { request.AddString("pushId", pushId); return this; }
	}

	public class AnalyticsRequest : GSTypedRequest<AnalyticsRequest, AnalyticsResponse> {
		public AnalyticsRequest() : base("AnalyticsRequest") {
		}

		public AnalyticsRequest SetKey(string key) { request.AddString("key", key); return this; }
		public AnalyticsRequest SetData(GSRequestData data) { request.AddObject("data", data); return this; }
		public AnalyticsRequest SetStart(bool start) { request.AddBoolean("start", start); return this; }
		public AnalyticsRequest SetEnd(bool end) { request.AddBoolean("end", end); return this; }
	}

	public class EndSessionRequest : GSTypedRequest<EndSessionRequest, EndSessionResponse> {
		public EndSessionRequest() : base("EndSessionRequest") {
		}
	}
}
