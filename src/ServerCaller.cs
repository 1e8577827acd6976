/*
 * Sends one JSON POST at a time through a lazily created singleton kept across scene loads. It
 * reports the response text and a success flag to an IServerListener. CallServer stores the
 * request and starts DoCallServer, which polls the WWW each frame. A stall triggers ReCallServer,
 * and completion or giving up ends in DoOnServerCallFinished, which clears the listener so the
 * next call is accepted.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Text;
using UnityEngine;

public class ServerCaller : MonoBehaviour {

	private static ServerCaller serverCallerInstance;

	public enum CallState {
		Failed = 0,
		Successed = 1
	}

	private const int serverCallsLimit = 1; // total server calls will be this number + 1 (first server call)
	private const float serverCallTimeout = 5f; // timeout for server call

	private int serverCalls;

	private string currentCallUrl;
	private string currentJSONstring;
	private IServerListener currentListener;

	private WWW callWww;

	public static ServerCaller GetCaller () {

		if (serverCallerInstance == null) {
			GameObject go = new GameObject("ServerCaller");
			serverCallerInstance = go.AddComponent<ServerCaller>();
			DontDestroyOnLoad(go);
		}

		return serverCallerInstance;
	}

	public void CallServer (string callUrl, string JSONstring, IServerListener listener) {

		if (currentListener == null) {
			
			currentCallUrl = callUrl;
			currentJSONstring = JSONstring;
			currentListener = listener;
			serverCalls = 0;
			
			StartCoroutine( DoCallServer() );
		}
		else {
			Debug.LogWarning("The server caller can only work with one listener at a time. Request a call to server after the current one completed.");
		}

	}

	/// <summary>
	/// Disposes the request, stops polling and frees the caller without notifying the listener.
	/// </summary>
	public void CancelCall () {

		if (callWww != null) {
			callWww.Dispose();
		}
		StopAllCoroutines();
		currentListener = null;
	}

	IEnumerator DoCallServer () {
		
		serverCalls++;
		
		float callProgress = -1f;
		float callStuckTime = 0f;
		float callTimeout = serverCallTimeout;
		
		using( callWww = GetJSONRequest() ) {
			while (!callWww.isDone) {
				
				// Only time without progress change counts toward the timeout; any change resets
				// it, so a slow but moving transfer never times out. Starting at -1 makes the
				// first frame record the progress.
				bool callNotProgressing = Mathf.Approximately(callProgress, callWww.progress);
				
				if (callNotProgressing) {
					
					callStuckTime += Time.deltaTime;

					if (callStuckTime >= callTimeout) {
						ReCallServer ();
						yield break;
					}
				}
				else {
					
					callStuckTime = 0f;
					callProgress = callWww.progress;
				}

				yield return null;
			}
			
			DoOnServerCallFinished(callWww);
		}
	}

	void ReCallServer () {

		// With a limit of 1, the first attempt sets serverCalls to 1 and may retry; the retry sets
		// it to 2 and then fails, so there are at most two attempts.
		if (serverCalls <= serverCallsLimit){
			
			Debug.Log("Recall server");
			StartCoroutine( DoCallServer() );
		}
		else{
			Debug.LogWarning("Server call limit of " + serverCallsLimit + " reached.");
			DoOnServerCallFinished(null);
		}
	}

	WWW GetJSONRequest () {
		
		UTF8Encoding encoding = new UTF8Encoding();
		
		Dictionary<string, string> headers = new Dictionary<string, string>();
		headers.Add("Content-Type", "text/json");
		headers.Add("Content-Length", encoding.GetByteCount(currentJSONstring).ToString());
		
		return new WWW(currentCallUrl, encoding.GetBytes(currentJSONstring), headers);
	}

	void DoOnServerCallFinished (WWW request) {
		
		CallState state = CallState.Successed;
		string result = string.Empty;

		// A null request, empty body or any error counts as failed, yet the text is still passed
		// on whenever a request exists.
		if (request == null || string.IsNullOrEmpty(request.text) || !string.IsNullOrEmpty(request.error)) {
			state = CallState.Failed;
		}

		if (request != null) {
			result = request.text;
		}

		if (currentListener != null) {
			currentListener.DoReceiveServerCallerResult(result, state);
		}
		
		currentListener = null;
	}
}
