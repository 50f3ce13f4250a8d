/*
 * Implements the contract for QQ login through a native Android helper. The first token request
 * creates a QQAPI proxy and starts the helper; when the helper reports it is ready, the proxy logs
 * in and returns the token. Later requests reuse the proxy and log in directly. Sharing, sync and
 * credentials are no-ops.
 */
using UnityEngine;
using SimpleJSON;

public class SocialConnectQQ : SocialConnect {
	public const string APP_ID = "YOUR_QQ_APP_ID";
	public const string APP_KEY = "YOUR_QQ_APP_KEY";

	QQAPI _qqAPI;

	public string displayName { get { return "ACCOUNT.Login_With_QQ"; } }
	public string credentialsName1 { get { return null; } }
	public string credentialsName2 { get { return null; } }
	public bool supportsAuthentication { get { return true; } }

	public void UserSettingsChanged() {  }

	public void GetAccessToken ( SocialConnectTokenEvent onDone ) {
		// Only the first call starts the helper. StartQQ receives the app id, key and proxy, and
		// login waits until the helper calls OnQQInitialized.
		if (_qqAPI == null) {
			DebugOnly.Format ("Starting QQ");
			_qqAPI = new QQAPI (onDone);
			// we'll get a callback with the native API once QQ is initialized 
			AndroidActivity.context.Call ("StartQQ", APP_ID, APP_KEY, _qqAPI);
		} else {
			_qqAPI.Login (onDone);
		}
	}

	public void UpdateCredentials ( string uid, string pwd, SocialConnectUpdateEvent onDone ) {
		onDone (null);
	}

	public void SyncAccount ( SocialConnectSyncEvent onDone ) {
		onDone (null, null, null);
	}

	public void SendInvite ( Texture2D icon, SocialConnectShareEvent onDone ) {
		onDone (SocialConnectShare.Cancelled);
	}

	public void ShareGameLink ( Texture2D icon, SocialConnectShareEvent onDone ) {
		onDone (SocialConnectShare.Cancelled);
	}

	public void ShareHighscore ( Texture2D icon, GameTotals totals, SocialConnectShareEvent onDone ) {
		onDone (SocialConnectShare.Cancelled);
	}

	public void ShareProfile ( Texture2D icon, byte[] capture, PlayerProfile profile, SocialConnectShareEvent onDone ) {
		onDone (SocialConnectShare.Cancelled);
	}

	public void Like ( Texture2D icon, SocialConnectShareEvent onDone ) {
		onDone (SocialConnectShare.Cancelled);
	}

	public void RegisterScore(string boardid, int score) {
	}

	/// <summary>
	/// Java callback proxy holding the native API object and the pending login callback.
	/// </summary>
	public class QQAPI : AndroidJavaProxy {

		AndroidJavaObject _qqNative;
		/// <summary>
		/// Only the most recent caller's callback is kept. Each Login replaces it, so an earlier
		/// caller still waiting gets no answer.
		/// </summary>
		SocialConnectTokenEvent _onLogin;

		public QQAPI(SocialConnectTokenEvent onLogin) : base("com.lorsanix.android.qqapi.IQQCallback") {
			_onLogin = onLogin;
		}

		public void OnQQInitialized(AndroidJavaObject ctx, AndroidJavaObject api) {
			DebugOnly.Format ("QQ initialized: {0}", api);
			// The native API object is stored before the login, because Login calls into it.
			_qqNative = api;
			// forward to login
			Login (_onLogin);
		}

		/// <summary>
		/// A successful login gives the token, and a failed one gives null; the second value is
		/// always empty.
		/// </summary>
		public void OnLoginCompleted(bool success, string accessToken) {
			DebugOnly.Format ("Login result from QQ: {0} [{1}]", success, accessToken);
			if (success) {
				_onLogin (accessToken, string.Empty);
			} else {
				_onLogin (null, string.Empty);
			}
		}

		public void Login (SocialConnectTokenEvent onLogin) {
			_onLogin = onLogin;
			// Before the helper is initialized, OnQQInitialized logs in with this callback.
			if (_qqNative != null) {
				_qqNative.Call ("Login");
			}
		}
	}

}
