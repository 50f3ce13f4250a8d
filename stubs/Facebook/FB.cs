/*
 * Stands in for the Facebook SDK (FB, FBResult). Init succeeds, but nobody is ever signed in:
 * login, app requests and feed posts all answer at once with a not-logged-in error.
 */
using System;

public delegate void FacebookDelegate(FBResult result);

public class FBResult {
	public string Text;
	public string Error;

	public FBResult(string text, string error) {
		Text = text;
		Error = error;
	}
}

public static class FB {
	static bool _initialized;

	public static bool IsInitialized { get { return _initialized; } }
	public static bool IsLoggedIn { get { return false; } }
	public static string AccessToken { get { return ""; } }

	public static void Init(Action onInitComplete, string appId, bool cookie, bool logging, bool status, bool xfbml, bool frictionlessRequests, Action<bool> onHideUnity, string authResponse) {
		_initialized = true;
		onInitComplete();
	}

	public static void Login(string scope, FacebookDelegate callback) {
		callback(NotLoggedIn());
	}

	public static void AppRequest(string message, string[] to, object filters, string[] excludeIds, int? maxRecipients, string objectId, string data, string title, FacebookDelegate callback) {
		callback(NotLoggedIn());
	}

	public static void Feed(string toId, string link, string linkName, string linkCaption, string linkDescription, string picture, string mediaSource, string actionName, string actionLink, string reference, object properties, FacebookDelegate callback) {
		callback(NotLoggedIn());
	}

	static FBResult NotLoggedIn() {
		return new FBResult("", "Not logged in");
	}
}
