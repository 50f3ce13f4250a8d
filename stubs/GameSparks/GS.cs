/*
 * Stand-in for the GameSparks SDK's GS, GameSparksUnity and GameSparksSettings; the SDK is not here.
 * GS talks to the in-process GSServer, so there is no connection to drop: Disconnect and Reconnect do
 * nothing, Reset ends the session. GameSparksUnity, the component BackendSupportGS adds to the Game
 * object, delivers the server's answers from its Update.
 */
using UnityEngine;

namespace GameSparks.Core {

	public static class GS {
		public static readonly Platform GSPlatform = new Platform();

		public static bool Authenticated { get { return GSServer.userId != null; } }

		public static void Disconnect() {
		}

		public static void Reset() {
			GSServer.userId = null;
		}

		public static void Reconnect() {
		}

		public class Platform {
			public int RequestTimeoutSeconds = 4;
		}
	}
}

public class GameSparksSettings {
	public static bool DebugBuild;
	public static bool PreviewBuild;
}

public class GameSparksUnity : MonoBehaviour {

	public void Init() {
	}

	void Update() {
		GSServer.Pump();
	}
}
