/*
 * Wraps a Unity WWW request to a web API so a coroutine can yield on it until the download
 * finishes. Static factories build GET requests or JSON POST requests, optionally appending "v"
 * and "app" query parameters. Reading IsDone, Result or Error triggers a one-time classification
 * of the finished response. That classification yields exactly one of an ApiResponse holding
 * decoded JSON or an ApiError describing connectivity, server or API-level failures.
 */
using System;
using System.Text;
using System.Collections.Generic;

using UnityEngine;

namespace IXBERO.Cloud
{
	public class ApiRequest : CustomYieldInstruction {
		WWW _request = null;
		ApiError _error = null;
		ApiResponse _result = null;
		bool _resultsProcessed = false;

		private ApiRequest(string call) {
			_request = new WWW(call);
		}

		/// <summary>
		/// Sends the JSON as a UTF-8 body with a JSON content type; passing a body makes WWW issue
		/// a POST.
		/// </summary>
		private ApiRequest(string call, string json) {
			Dictionary<string, string> headers = new Dictionary<string, string> {{"Content-Type", "application/json"}};
			var encoding = new UTF8Encoding();
			byte[] data = encoding.GetBytes(json);
			_request = new WWW(call, data, headers);
		}

		public static ApiRequest Post(string call, Boomlagoon.JSON.JSONValue json) {
			return new ApiRequest(call, json.ToString());
		}

		public static ApiRequest Post(string call, IDictionary<string, object> json) {
			return new ApiRequest(call, Json.Encode(json));
		}

		public static ApiRequest Post(string call, Boomlagoon.JSON.JSONValue json, string v, string app) {
			// Uses "&" when the URL already has a query string, e.g. "api/x?id=1" becomes
			// "api/x?id=1&v=2&app=z"; the values are appended as given.
			call += ((call.Contains("?")) ? "&" : "?") + "v="+v+"&app="+app;
			return new ApiRequest(call, json.ToString());
		}

		public static ApiRequest Post(string call, Dictionary<string, object> json, string v, string app) {
			call += ((call.Contains("?")) ? "&" : "?") + "v="+v+"&app="+app;
			return new ApiRequest(call, Json.Encode(json));
		}

		public static ApiRequest Get(string call) {
			return new ApiRequest(call);
		}

		public static ApiRequest Get(string call, string v, string app) {
			call += ((call.Contains("?")) ? "&" : "?") + "v="+v+"&app="+app;
			return new ApiRequest(call);
		}

		/// <summary>
		/// Reading this runs ProcessResults, so it stays false until WWW finishes and becomes true
		/// on the first read afterwards.
		/// </summary>
		public bool IsDone {
			get {
				ProcessResults();
				return _resultsProcessed;
			}
		}

		public ApiResponse Result {
			get {
				ProcessResults();
				return _result;
			}
		}

		public ApiError Error {
			get {
				ProcessResults();
				return _error;
			}
		}

		/// <summary>
		/// Returns -1 while the request runs, 0 when it finished without a parseable STATUS header,
		/// otherwise the code, e.g. "HTTP/1.1 404 Not Found" gives 404.
		/// </summary>
		public int HttpStatus {
			get {
				if(_request.isDone){
					// Get status only from final header, necessary when redirecting
					if(_request.responseHeaders.ContainsKey("STATUS")){
						var match = System.Text.RegularExpressions.Regex.Match(_request.responseHeaders["STATUS"], "HTTP\\/\\d.\\d\\s(\\d{1,3})");
						if(match.Success){
							return int.Parse(match.Groups[1].Value);
						}
					}
					return 0; // Failure
				}
				return -1; // In progress
			}
		}

		// Implement CustomYieldInstruction keep waiting rule
		public override bool keepWaiting {
			get {
				return !_request.isDone;
			}
		}
		
		/// <summary>
		/// Runs once after WWW finishes. A status of 0 or less becomes a NoInternet error. A 2xx
		/// with a body is decoded: undecodable text becomes a server error, and an object carrying
		/// "code", "message" and "error" becomes an API error. Any other 2xx JSON becomes the
		/// result. Non-2xx statuses and empty 2xx bodies become server errors holding the status
		/// and body.
		/// </summary>
		private void ProcessResults() {
			if(_request.isDone && !_resultsProcessed) {
				
				int status = HttpStatus;
				
				if(status <= 0){
					_error = new ApiError {
						Status = 0, 
						Error = (_request.error != null) ? _request.error : "unknown error", 
						ErrorCode = 0, 
						ServerError = false, 
						NoInternet = true
					};
				}else if(200 <= status && status < 300 && !string.IsNullOrEmpty(_request.text)) {
					
					bool success = false;
					object json = Json.Decode(_request.text, out success);
					
					if(!success){
						_error = new ApiError {
							Status = 0, 
							Error = "server returned invalid json", 
							ErrorCode = 0, 
							ServerError = true, 
							NoInternet = false
						};
					}else if(json is Dictionary<string, object> && 
					         (json as Dictionary<string, object>).ContainsKey("code") && 
					         (json as Dictionary<string, object>).ContainsKey("message") &&
					         (json as Dictionary<string, object>).ContainsKey("error")) {
						// The status comes from the JSON "code" and the error code from "error",
						// not from the HTTP status.
						_error = new ApiError {
							Status = GetJsonInt(json, "code", 0), 
							Error = GetJsonString(json, "message", string.Empty), 
							ErrorCode = GetJsonInt(json, "error", 0),
							ServerError = false,
							NoInternet = false
						};
					}else{
						_result = new ApiResponse(json);
					}
					
				}else{
					_error = new ApiError {
						Status = status, 
						Error = (!string.IsNullOrEmpty(_request.text)) ? _request.text : "server returned nothing", 
						ErrorCode = 0,
						ServerError = true,
						NoInternet = false
					};
				}
				
				// Set last so later reads return the cached result or error without reclassifying.
				_resultsProcessed = true;
			}
		}

		private string GetJsonString(object json, string key, string defaultValue) {
			if(json is Dictionary<string, object>){
				Dictionary<string, object> dict = (Dictionary<string, object>)json;
				if(dict.ContainsKey(key) && dict[key] is string){
					return (string)dict[key];
				}
			}

			return defaultValue;
		}

		/// <summary>
		/// Only double values are read, truncated toward zero (3.9 gives 3); a missing key or any
		/// other type yields the default.
		/// </summary>
		private int GetJsonInt(object json, string key, int defaultValue) {
			if(json is Dictionary<string, object>){
				Dictionary<string, object> dict = (Dictionary<string, object>)json;
				if(dict.ContainsKey(key) && dict[key] is double){
					return (int)(double)dict[key];
				}
			}
			
			return defaultValue;
		}
	}
}
