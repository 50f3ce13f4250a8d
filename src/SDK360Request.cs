/*
 * Receives replies from the native 360 SDK as a Java callback proxy. It parses the JSON reply into
 * success, json and errormsg, then hands itself to the stored callback exactly once.
 */
using System;
using UnityEngine;
using SimpleJSON;

public class SDK360Request : AndroidJavaProxy {
	public Action<SDK360Request> callback;

	// public receptors for all callbacks
	public string method;
	public bool success;
	public JSONNode json;
	public string errormsg;

	public SDK360Request ( Action<SDK360Request> callback ) : base ("com.qihoo.gamecenter.sdk.common.IDispatcherCallback") {
		this.callback = callback;
	}

	public void onFinished(string s) {
		DebugOnly.Format ("360 Reply: {0}", s);
		try {
			json = JSON.Parse(s);
			JSONNode errno = json["errno"];
			// A reply with no errno, or with errno 0, counts as success.
			success = (errno == null || errno.AsInt == 0);
			if (!success) {	
				JSONNode errmsg = json["errmsg"];
				errormsg = errmsg != null ? errmsg.Value : "Unknown Error";
			}
		} catch (Exception e) {
			success = false;
			errormsg = e.ToString ();
			DebugOnly.Format ("Exception: {0}", e);
		}
		if (callback != null) callback (this);
	}
	
	public string toString() {
		return "I am nobody";
	}
}
