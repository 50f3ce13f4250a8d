/*
 * Implements the shared social-connection contract on top of the native 360 SDK, which is reached
 * through method calls on the Android activity. GetAccessToken is the gate for everything else: it
 * reuses a cached token until its expiry, and otherwise asks the SDK to log in and caches the
 * token, name and nick from the reply. Friend sync, invites and shares all call it first, and they
 * report Cancelled or a not-logged-in error when no valid token results. Every native call runs on
 * the UI thread and answers through an SDK360Request callback.
 */
using System.Collections.Generic;
using UnityEngine;
using SimpleJSON;

// Very limited reimplementation, missing access to authenticated userdata. The 360 SDK
// only gives us minimal info about the user, but this will at least
// give us a user id to identify him/her with

public class SocialConnect360 : SocialConnect {
	public const string APP_ID = "YOUR_360_APP_ID";
	public const string APP_KEY = "YOUR_360_APP_KEY";
	public const string APP_PRIVATE = "YOUR_360_APP_PRIVATE_KEY";

	/// <summary>
	/// The token and its expiry (in Time.time seconds) are kept only in these fields, so a new
	/// session starts logged out.
	/// </summary>
	string _token;
	float _tokenExpires;
	string _name;
	string _nick;
	
	public string displayName { get { return "ACCOUNT.Login_With_360"; } }
	public string credentialsName1 { get { return null; } }
	public string credentialsName2 { get { return null; } }
	public bool supportsAuthentication { get { return true; } }

	/// <summary>
	/// A token counts only while it exists and game time is before its expiry. For example,
	/// expires_in 7200 received at Time.time 100 keeps the token valid until 7300.
	/// </summary>
	bool IsLoggedIn() {
		return _token != null && _tokenExpires > Time.time;
	}

	public void UserSettingsChanged() {  }

	public void GetAccessToken ( SocialConnectTokenEvent onDone ) {
		if (IsLoggedIn()) {
			onDone (_token, string.Empty); 
			return;
		}

		// The false argument is passed to the native login unchanged. The reply handler fills the
		// cache before calling onDone, so the caller can rely on IsLoggedIn.
		CallNative("Login360", false, new SDK360Request ((SDK360Request reply) => {
			if (reply.success) {
				JSONNode data = reply.json ["data"];
				_token = data ["access_token"].Value;
				_tokenExpires = Time.time + data ["expires_in"].AsFloat;
				var loginRes = data ["user_login_res"];
				var realdata = loginRes["data"];
				var tokeninfo = realdata["accessinfo"];
				var userme = tokeninfo["user_me"];
				_name = userme["name"].Value;
				// The nick defaults to the name and is replaced when the reply carries a nick
				// entry. SyncAccount hands this nick back as the display name.
				_nick = _name;
				var nick = userme["nick"];
				if (nick != null) {
					_nick = nick["nick"].Value;
				}
				onDone (_token, string.Empty);
			} else {
				onDone (null, string.Empty);
			}
		}));
	}

	public void UpdateCredentials ( string uid, string pwd, SocialConnectUpdateEvent onDone ) {
		onDone (null);
	}

	public void SyncAccount ( SocialConnectSyncEvent onDone ) {
		GetAccessToken((accessToken, optionalId) => {
			// This checks IsLoggedIn rather than the token argument, so a failed or expired login
			// ends here with the not-logged-in key.
			if (!IsLoggedIn ()) {
				onDone ("ACCOUNT.NotLoggedIn", null, null);
				return;
			}

			// Passes 0 and 100 to the native friends call. Each entry of data.all adds its qid to
			// the list, in reply order.
			CallNative ("GetFriends", 0, 100, new SDK360Request ((SDK360Request friendsreply) => {
				if (friendsreply.success) {
					List<string> friends = new List<string> ();
					JSONNode data = friendsreply.json ["data"];
					JSONNode all = data["all"];
					foreach (JSONNode f in all.AsArray) {
						string qid = f["qid"];
						friends.Add (qid);
					}
					onDone (null, _nick, friends);
				} else {
					onDone ("ACCOUNT.Failed_To_Sync", null, null);
				}
			}));
		});
	}
	
	/// <summary>
	/// Runs on the Android UI thread and calls the activity method of that name with the arguments
	/// as given. Results come back only through the SDK360Request passed as the last argument.
	/// </summary>
	void CallNative (string method, params object[] p) {
		AndroidActivity.RunOnUIThread(new AndroidJavaRunnable (() => {
			DebugOnly.Format ("Calling 360 SDK::{0}", method);
			AndroidActivity.context.Call(method, p);
		}));
	}

	public void RegisterScore(string boardid, int score) {
		// Submits only when already logged in. It never starts a login, and the reply is ignored.
		if (IsLoggedIn ()) {
			CallNative ("RegisterScore", boardid, score, new SDK360Request ((SDK360Request scorereply) => {
			}));
		}
	}
	
	public void SendInvite ( Texture2D icon, SocialConnectShareEvent onDone ) {
		GetAccessToken((accessToken, optionalId) => {
			if (!IsLoggedIn ()) {
				onDone (SocialConnectShare.Cancelled); // sind wir nicht eingeloggt, dann hat der user das caceln
				return;
			}
			CallNative ("Invite", Localization.Format("INVITE.Title"), new SDK360Request ((SDK360Request invitereply) => {
				onDone (invitereply.success ? SocialConnectShare.Success : SocialConnectShare.Cancelled); // wir haben keine fehlercodes, gehn wir mal vom allgemeinsten aus, dass es cancelled ist
			}));
		});
	}

	public void ShareGameLink ( Texture2D icon, SocialConnectShareEvent onDone ) {
		Share (
			Localization.Format("SHARE.LinkTitle"),
			"https://www.facebook.com/pages/Soak/000000000000000",
			null,
			onDone
		);
	}

	public void ShareHighscore ( Texture2D icon, GameTotals totals, SocialConnectShareEvent onDone ) {
		Share (
			totals.GetAsShareText(),
			string.Empty,
			null,
			onDone
		);
	}

	public void ShareProfile ( Texture2D icon, byte[] capture, PlayerProfile profile, SocialConnectShareEvent onDone ) {
		Share (
			profile.GetAsShareText(),
			string.Empty,
			capture,
			onDone
		);
	}

	public void Like ( Texture2D icon, SocialConnectShareEvent onDone ) { 
		onDone (SocialConnectShare.Cancelled);
	}
	
	void Share (string title, string desc, byte[] screenshot, SocialConnectShareEvent onDone) {
		GetAccessToken((accessToken, optionalId) => {
			if (!IsLoggedIn ()) {
				onDone (SocialConnectShare.Cancelled);
				return;
			}
			// With a capture, the native side gets a fixed file path under persistentDataPath.
			// Without one, it gets null.
			string imagepath = null;
			if (screenshot != null) {
				imagepath = Application.persistentDataPath + "/screenshot.jpg";
				System.IO.File.WriteAllBytes(imagepath, screenshot);
				DebugOnly.Format("Saved screenshot to {0}",  imagepath);
			}
			
			CallNative("Share", title, desc, imagepath, new SDK360Request ((SDK360Request sharereply) => {
				onDone (sharereply.success ? SocialConnectShare.Success : SocialConnectShare.Cancelled); // wir haben keine fehlercodes, gehn wir mal vom allgemeinsten aus, dass es cancelled ist
			}));
		});
	}

}
