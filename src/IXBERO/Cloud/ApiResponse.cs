/*
 * Keeps the decoded JSON from an ApiRequest and exposes it as a JSONValue by re-encoding and
 * re-parsing it. An array root is wrapped as {"data":[...]} so JSONObject.Parse can read it, and
 * then unwrapped.
 */
using System;
using UnityEngine;

using IXBERO.Cloud.Boomlagoon.JSON;

namespace IXBERO.Cloud
{
	public class ApiResponse {
		public ApiResponse (object data){
			Json = data;
		}
		
		public JSONValue Data {
			get {

				string json = IXBERO.Cloud.Json.Encode(Json);
				json = json.Trim ();

				if(json.StartsWith("{") || json.StartsWith("[")){

					if(json.StartsWith("{")){
						JSONObject result = JSONObject.Parse (json);
						if(result == null){
							return null;
						}else{
							return new JSONValue(result);
						}
					}else{
						JSONObject wrapper = JSONObject.Parse ("{\"data\":"+json+"}");
						if(wrapper == null){
							return null;
						}else{
							return wrapper.GetValue("data");
						}
					}

				}else{
					return null;
				}
			}
		}

		public object Json { get; private set; }
	}
}
