/*
 * Implements the social-connection contract with the Facebook SDK. Every action first goes through
 * FBLoginAndCall, which initializes the SDK once and shows the login dialog only when no session
 * exists. The access token comes from that session. Invites use an app request, while links,
 * scores and profiles are posted as feed stories with a fixed picture. Credentials, sync and score
 * boards are no-ops.
 */
using UnityEngine;
using GameSparks.Core;
using GameSparks.Api.Requests;
using GameSparks.Api.Responses;

public class SocialConnectFB : SocialConnect {

	/// <summary>
	/// Picture URL attached to every feed story below.
	/// </summary>
	const string FacebookPhoto = "http://www.studio.example/soak/SoakIcon600x600.jpg";
	
	public string displayName { get { return "ACCOUNT.Login_With_Facebook"; } }
	public string credentialsName1 { get { return null; } }
	public string credentialsName2 { get { return null; } }
	public bool supportsAuthentication { get { return true; } }

	public void UserSettingsChanged() {
	}

	/// <summary>
	/// Calls back straight away when the SDK is already initialized. Otherwise it calls back after
	/// Init with the resulting initialized state.
	/// </summary>
	void FBInitAndCall(System.Action<bool> evt) {
    	if (FB.IsInitialized) {
			evt(true);
		} else {
            FB.Init(() => {
				DebugOnly.Format("FB Initialized. Logged in: {0} Token: {1}", FB.IsLoggedIn, FB.AccessToken);
				evt(FB.IsInitialized);
			}, "YOUR_FACEBOOK_APP_ID", true, true, true, false, true, null, null);
        }
	}

	/// <summary>
	/// Chains initialization and login. The result is FB.IsLoggedIn after the dialog, not the login
	/// callback's own argument, so a cancelled dialog gives false.
	/// </summary>
	void FBLoginAndCall(System.Action<bool> evt) {
		FBInitAndCall((FBinitialized) => {
			if (!FBinitialized) {
				evt(false);
			} else {
				if (FB.IsLoggedIn) {
					evt(true);
				} else {
					// Asks for the email, public profile and friend list permissions.
					FB.Login ("email,public_profile,user_friends", (b) => {
						DebugOnly.Format("FB logged in: {0} Token: {1}", FB.IsLoggedIn, FB.AccessToken);
						evt(FB.IsLoggedIn);
					});
				}
			}
		});
	}

	/// <summary>
	/// Shares once logged in; a failed login reports Cancelled and shares nothing.
	/// </summary>
	void FBLoginAndShare(SocialConnectShareEvent onDone, System.Action share) {
		FBLoginAndCall ((success) => {
			if (success) {
				share ();
			} else {
				onDone (SocialConnectShare.Cancelled);
			}
		});
	}

	/// <summary>
	/// Counts as success only with no error and a response text that lacks "cancelled".
	/// </summary>
	void ReportShare(FBResult result, SocialConnectShareEvent onDone) {
		onDone (result.Error == null && !result.Text.Contains ("cancelled") ? SocialConnectShare.Success : SocialConnectShare.Cancelled);
	}

	public void GetAccessToken ( SocialConnectTokenEvent onDone ) {
		// Yields the SDK's current token when logged in and null otherwise; the second value is
		// always empty.
		FBLoginAndCall ((loggedIn) => {
			if (loggedIn) {
				onDone (FB.AccessToken, string.Empty);
			} else {
				onDone (null, string.Empty);
			}
		});
	}

	public void UpdateCredentials ( string uid, string pwd, SocialConnectUpdateEvent onDone ) {
		onDone (null);
	}

	public void SyncAccount ( SocialConnectSyncEvent onDone ) {
		onDone (null, null, null);
	}

	public void RegisterScore(string boardid, int score) {
	}

	public void SendInvite ( Texture2D icon, SocialConnectShareEvent onDone ) {
		FBLoginAndShare (onDone, () => {
			FB.AppRequest(Localization.Format("INVITE.Body"), null, null, null, null, null, string.Empty, Localization.Format("INVITE.Title"), (FBResult result) => {
				DebugOnly.Log("FB AppRequest result: " + result.Error + " / " + result.Text);
				ReportShare (result, onDone);
			});
		});
	}

	public void ShareGameLink ( Texture2D icon, SocialConnectShareEvent onDone ) {
		FBLoginAndShare (onDone, () => {
			FB.Feed(string.Empty, "https://www.facebook.com/pages/Soak/000000000000000", Localization.Format("SHARE.LinkTitle"), Localization.Format("SHARE.GameName"), Localization.Format("SHARE.Body"), FacebookPhoto, string.Empty,string.Empty, string.Empty, string.Empty, null, (FBResult result) => {
				ReportShare (result, onDone);
			});
		});
	}

	public void ShareHighscore ( Texture2D icon, GameTotals totals, SocialConnectShareEvent onDone ) {
		FBLoginAndShare (onDone, () => {
			// The score text is the story description, and the caption is empty.
			FB.Feed(string.Empty, "https://www.facebook.com/pages/Soak/000000000000000", Localization.Format("SHARE.LinkTitle"), string.Empty, totals.GetAsShareText(), FacebookPhoto, string.Empty,string.Empty, string.Empty, string.Empty, null, (FBResult result) => {
				ReportShare (result, onDone);
			});
		});
	}

	public void ShareProfile ( Texture2D icon, byte[] capture, PlayerProfile profile, SocialConnectShareEvent onDone ) {
		FBLoginAndShare (onDone, () => {
			FB.Feed(string.Empty, "https://www.facebook.com/pages/Soak/000000000000000", Localization.Format("SHARE.LinkTitle"), string.Empty, profile.GetAsShareText(), FacebookPhoto, string.Empty,string.Empty, string.Empty, string.Empty, null, (FBResult result) => {
				ReportShare (result, onDone);
			});
		});
	}

	public void Like( UnityEngine.Texture2D icon, SocialConnectShareEvent onDone ) {
		// unfortunately, due to the loss of the Like button with 4.0, we can neither confirm nor deny success 
		UnityEngine.Application.OpenURL("https://www.facebook.com/pages/Soak/000000000000000");
		onDone (SocialConnectShare.Success);
	}
}
