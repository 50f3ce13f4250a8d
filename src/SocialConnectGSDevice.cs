/*
 * Implements the contract for device-based GameSparks login, with no user credentials. Its one
 * action is restarting the GameSparks connection when asked to update credentials. Every other
 * member answers at once with empty, null or Cancelled results.
 */
using UnityEngine;
using GameSparks.Core;
using GameSparks.Api.Requests;
using GameSparks.Api.Responses;

public class SocialConnectGSDevice : SocialConnect {

	public string displayName { get { return "ACCOUNT.Login_With_Device"; } }
	public string credentialsName1 { get { return null; } }
	public string credentialsName2 { get { return null; } }
	public bool supportsAuthentication { get { return true; } }

	public void UserSettingsChanged() {
	}

	public void GetAccessToken ( SocialConnectTokenEvent onDone ) {
		// Returns empty strings rather than null, so callers treat it as a present, empty token.
		onDone (string.Empty, string.Empty);
	}

	/// <summary>
	/// Ignores uid and pwd. When authenticated, it restarts the connection in the order disconnect,
	/// reset, reconnect.
	/// </summary>
	public void UpdateCredentials ( string uid, string pwd, SocialConnectUpdateEvent onDone ) {
		if (GS.Authenticated) {
			// first, we need to disconnect from the long processNonblockingSockets (the socket is reading forever)
			DebugOnly.Log ("Disconnect");
			GS.Disconnect ();
			DebugOnly.Log ("Reset");
			GS.Reset ();
			DebugOnly.Log ("Reconnect");
			GS.Reconnect ();
		}
		// Reports success straight away, whether or not a restart happened, and without waiting
		// for the reconnect.
		onDone (null);
	}

	public void SyncAccount ( SocialConnectSyncEvent onDone ) {
		onDone (null, null, null);
	}

	public void SendInvite ( UnityEngine.Texture2D icon, SocialConnectShareEvent onDone ) {
		onDone (SocialConnectShare.Cancelled);
	}

	public void ShareGameLink ( UnityEngine.Texture2D icon, SocialConnectShareEvent onDone ) {
		onDone (SocialConnectShare.Cancelled);
	}

	public void ShareHighscore ( UnityEngine.Texture2D icon, GameTotals totals, SocialConnectShareEvent onDone ) {
		onDone (SocialConnectShare.Cancelled);
	}

	public void ShareProfile ( UnityEngine.Texture2D icon, byte[] capture, PlayerProfile profile, SocialConnectShareEvent onDone ) {
		onDone (SocialConnectShare.Cancelled);
	}

	public void Like( UnityEngine.Texture2D icon, SocialConnectShareEvent onDone ) {
		onDone (SocialConnectShare.Cancelled);
	}

	public void RegisterScore(string boardid, int score) {
	}
}
