/*
 * Stand-in for the GameSparks SDK's responses and messages that the game reads; the SDK is not here.
 * LogEventResponse and LogChallengeEventResponse sit in GameSparks.Api, where both the project's
 * LogEventRequest_* classes (in GameSparks.Api.Requests, importing only GameSparks.Core) and
 * BackendSupportGS find them.
 */
using System;
using GameSparks.Core;

namespace GameSparks.Api {

	public class LogEventResponse : GSTypedResponse {
		public LogEventResponse(GSData data) : base(data) {
		}
	}

	public class LogChallengeEventResponse : GSTypedResponse {
		public LogChallengeEventResponse(GSData data) : base(data) {
		}
	}
}

namespace GameSparks.Api.Responses {

	public class AuthenticationResponse : GSTypedResponse {
		public AuthenticationResponse(GSData data) : base(data) {
		}
	}

	public class ChangeUserDetailsResponse : GSTypedResponse {
		public ChangeUserDetailsResponse(GSData data) : base(data) {
		}
	}

	public class AnalyticsResponse : GSTypedResponse {
		public AnalyticsResponse(GSData data) : base(data) {
		}
	}

	public class EndSessionResponse : GSTypedResponse {
		public EndSessionResponse(GSData data) : base(data) {
		}
	}

	public class PushRegistrationResponse : GSTypedResponse {
		public PushRegistrationResponse(GSData data) : base(data) {
		}

		public string RegistrationId { get { return response.GetString("registrationId"); } }
	}

	public class ListGameFriendsResponse : GSTypedResponse {
		public ListGameFriendsResponse(GSData data) : base(data) {
		}

		public GSEnumerable<_Player> Friends {
			get { return new GSEnumerable<_Player>(response.GetObjectList("friends"), (data) => { return new _Player(data); }); }
		}

		public class _Player : GSTypedResponse {
			public _Player(GSData data) : base(data) {
			}
		}
	}

	public class LeaderboardDataResponse : GSTypedResponse {
		public LeaderboardDataResponse(GSData data) : base(data) {
		}

		public class _LeaderboardData : GSTypedResponse {
			public _LeaderboardData(GSData data) : base(data) {
			}
		}
	}

	public class AroundMeLeaderboardResponse : GSTypedResponse {
		public AroundMeLeaderboardResponse(GSData data) : base(data) {
		}
	}
}

namespace GameSparks.Api.Messages {

	public class GSMessage : GSTypedResponse {
		public GSMessage(GSData data) : base(data) {
		}
	}

	/// <summary>The in-process server sends no messages, so _AllMessages is kept but never called.</summary>
	public static class GSMessageHandler {
		public static Action<GSMessage> _AllMessages;
	}
}
