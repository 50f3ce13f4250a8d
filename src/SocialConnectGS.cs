/*
 * Implements the contract for e-mail and password accounts on GameSparks. Its only real work is
 * changing the user name and password through a ChangeUserDetailsRequest after local checks. Every
 * other member answers at once with empty, null or Cancelled results.
 */
using UnityEngine;
using GameSparks.Core;
using GameSparks.Api.Requests;
using GameSparks.Api.Responses;

public class SocialConnectGS : SocialConnect {
	
	bool _hasPendingLogin;

	public string displayName { get { return "ACCOUNT.Login_With_GameSparks"; } }
	public string credentialsName1 { get { return "ACCOUNT.e-mail"; } }
	public string credentialsName2 { get { return "ACCOUNT.Password"; } }
	public bool supportsAuthentication { get { return true; } }

	public void UserSettingsChanged() {
	}

	public void GetAccessToken ( SocialConnectTokenEvent onDone ) {
		// Returns empty strings rather than null, so callers treat it as a present, empty token.
		onDone (string.Empty, string.Empty);
	}

	public void UpdateCredentials ( string uid, string pwd, SocialConnectUpdateEvent onDone ) {
		var request = new ChangeUserDetailsRequest ();
		if (uid == null || uid.Length < 6 || !uid.Contains ("@")) {
			onDone ("ACCOUNT.Invalid_Email");
			return;
		} else {
			request.SetUserName (uid);
		}

		// Passwords need at least 6 characters, and null is rejected.
		if (pwd == null || pwd.Length < 6) {
			onDone ("ACCOUNT.Invalid_Password");
			return;
		} else {
			request.SetNewPassword (pwd);
		}

		// An error keyed USERNAME maps to the taken-or-wrong-password message, any other error to
		// the generic one, and success to null.
		request.Send ((ChangeUserDetailsResponse obj) => {
			if (obj.HasErrors) {
				if (obj.Errors != null && obj.Errors.ContainsKey ("USERNAME")) {
					onDone ("ACCOUNT.Username_Taken_Or_Wrong_Password");
				} else {
					onDone ("ACCOUNT.Error");
				}
			} else {
				onDone (null);
			}
		});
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
