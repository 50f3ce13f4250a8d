/*
 * Stand-in for the GameSparks SDK's GSTypedRequest and GSTypedResponse; the SDK is not here. A request is
 * a GSRequestData with its "@class"; Send hands it to the in-process GSServer, whose answer comes back on
 * a later frame, built into the typed response by BuildResponse.
 */
using System;
using System.Collections.Generic;

namespace GameSparks.Core {

	public abstract class GSTypedRequest<TRequest, TResponse> where TResponse : GSTypedResponse {
		protected GSRequestData request = new GSRequestData();

		public GSTypedRequest(string requestType) {
			request.AddString("@class", "." + requestType);
		}

		protected virtual GSTypedResponse BuildResponse(GSObject response) {
			return (GSTypedResponse)Activator.CreateInstance(typeof(TResponse), response);
		}

		public TRequest SetScriptData(GSRequestData scriptData) {
			request.AddObject("scriptData", scriptData);
			return (TRequest)(object)this;
		}

		public void Send(Action<TResponse> callback) {
			GSServer.Send(request, (Dictionary<string, object> answer) => callback((TResponse)BuildResponse(new GSObject(answer))));
		}
	}

	public class GSTypedResponse {
		protected GSData response;

		public GSTypedResponse(GSData data) {
			response = data;
		}

		public GSData BaseData { get { return response; } }
		public bool HasErrors { get { return response.ContainsKey("error"); } }
		public GSData Errors { get { return response.GetObject("error"); } }
		public GSData ScriptData { get { return response.GetObject("scriptData"); } }
		public string JSONString { get { return response.JSON; } }
	}
}
