/*
 * Wraps one form-encoded OAuth token POST as a coroutine task. A factory builds the request, the
 * caller yields on YieldUntilDone, and then the caller reads Response. Identical requests started
 * while one is still running share one HttpRequest through the static _busy dictionary. Response
 * is computed on every read. It parses the body, maps server error bodies and unexpected token
 * types to failure codes, and builds an AccessToken on success.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using IXBERO.DataContainers;
using IXBERO.Scheduling;
using Boomlagoon.JSON;

namespace LanvoRix.QuanoTro
{
    /// <summary>
    /// Tries to retrieve an access token for a password/username pair.
    /// we use WWW from unity because it is cross-platform and avoids https certificate validation issues.
    /// </summary>
    [System.Obsolete]
    public class OAuthRequest : ICoroutineTask<OAuthRequest.OAuthResponse>
    {
        private HttpRequest _request;
        /// <summary>
        /// Shared across all instances and keyed by the endpoint before "unity=1" is appended, the
        /// grant type, the credentials and the scope. A second request with the same key while one
        /// is in flight reuses it; a request with other credentials or another grant gets its own.
        /// </summary>
        private static Dictionary<string, HttpRequest> _busy = new Dictionary<string, HttpRequest>();

        /// <summary>
        /// Password grant; the key contains the credentials themselves, so requests from different
        /// users are never shared.
        /// </summary>
        private OAuthRequest(string endPoint, string username, string password, string scope)
        {
            string busyKey = endPoint + "\npassword\n" + username + "\n" + password + "\n" + scope;
            if(IsBusy(busyKey))
            {
                // Reusing the in-flight request of the same credentials, so this caller receives
                // the response to its own login.
                _request = _busy[busyKey];
            }
            else
            {
                // unity=1 is appended after ? or &, depending on whether endPoint already has a
                // query string.
                string loginEndpoint = endPoint + (endPoint.Contains("?") ? "&unity=1" : "?unity=1");
                
                const string grantType = "password";
                WWWForm form = new WWWForm();
                form.AddField("scope", scope);
                form.AddField("grant_type", grantType);
                form.AddField("password", password);
                form.AddField("username", username);
                Dictionary<string, string> headers = new Dictionary<string, string>{
                    { "Content-Type", "application/x-www-form-urlencoded" }
                    };

                _request = HttpRequest.Post(loginEndpoint, form.data, headers);

                // Entries are never removed; a finished entry is overwritten by the next request
                // with the same key.
                _busy[busyKey] = _request;
            }
        }
        /// <summary>
        /// Refresh grant, with the same sharing rule as the password constructor, keyed by
        /// endpoint, token and scope.
        /// </summary>
        private OAuthRequest(string endPoint, string refreshToken, string scope)
        {
            string busyKey = endPoint + "\nrefresh_token\n" + refreshToken + "\n" + scope;
            if(IsBusy(busyKey))
            {
                _request = _busy[busyKey];
            }
            else
            {
                string loginEndpoint = endPoint + (endPoint.Contains("?") ? "&unity=1" : "?unity=1");
                
                const string grantType = "refresh_token";
                WWWForm form = new WWWForm();
                form.AddField("scope", scope);
                form.AddField("grant_type", grantType);
                form.AddField("refresh_token", refreshToken);
                Dictionary<string, string> headers = new Dictionary<string, string>{
                    { "Content-Type", "application/x-www-form-urlencoded" }
                    };

                _request = HttpRequest.Post(loginEndpoint, form.data, headers);

                _busy[busyKey] = _request;
            }
        }

        /// <summary>
        /// The factories are the only way to create an instance, since both constructors are
        /// private.
        /// </summary>
        public static OAuthRequest LoginPassword(string endPoint, string username, string password, string scope)
        {
            return new OAuthRequest(endPoint, username, password, scope);
        }
        public static OAuthRequest LoginRefreshToken(string endPoint, string refreshToken, string scope)
        {
            return new OAuthRequest(endPoint, refreshToken, scope);
        }

        #region ICoroutine implementation
        
        /// <summary>
        /// Both properties read the possibly shared HttpRequest, so instances that share it finish
        /// together.
        /// </summary>
        public bool IsDone { get { return _request.IsDone; } }
        public bool Running { get { return !_request.IsDone; } }

        public OAuthResponse Value { get { return Response; } }

        /// <summary>
        /// Parsed again on each read, so each read builds a new OAuthResponse with an expiry
        /// counted from the moment of reading.
        /// </summary>
        public OAuthResponse Response
        {
            get
            {
                // Only HTTP 200 is parsed; any other code, including 0, falls through to the final
                // return.
                if(_request.Response.Code == 200)
                {
                    string responseString = _request.Response.Data;
                
			        JSONObject result = JSONObject.Parse(responseString);
			        if(result == null)
			        {
			            // Invalid JSON, and below it an unexpected token type, both report code 0,
			            // which LeaderboardController's CoLogin treats like a lost connection and
			            // so keeps the stored credentials.
			            return new OAuthResponse{Code=0, Error="Server returned invalid json", ErrorCode=0};
			        }
			        if(result.ContainsKey("code") && result.ContainsKey("message"))
			        {
			            // A 200 body that has both code and message is a server error; its code
			            // and error number replace the HTTP status.
			            return new OAuthResponse{Code=(int)result.GetNumber("code"), Error=result.GetString("message"), ErrorCode=(int)result.GetNumber("error")};
			        }
			        
			        // We have an access token
			        string tokenType = result.GetString("token_type");
			        if(!string.Equals(tokenType, "bearer", System.StringComparison.OrdinalIgnoreCase))
			        {
			            return new OAuthResponse{Code=0, Error="OAuth server returned unexpected token type: " + tokenType};
			        }
			        else
			        {
			            string accessTokenString = result.GetString("access_token");
			            string refreshToken = result.GetString("refresh_token");
			            string scope = result.GetString("scope");
			            // expires_in is in seconds; 3600 gives an expiry one hour after this
			            // property is read.
			            System.DateTime expireTime = System.DateTime.UtcNow.AddSeconds((int)result.GetNumber("expires_in"));
			        
			            AccessToken accessToken = new AccessToken(accessTokenString, scope, expireTime);
			            return new OAuthResponse{Code=200, AccessToken=accessToken, RefreshToken=refreshToken, Scope=scope};
			        }

                }
                // Non-200 responses keep their HTTP code, and the body is prefixed with the
                // no-internet text whatever the cause.
                return new OAuthResponse{Code=_request.Response.Code, Error="no internet :" + _request.Response.Data, ErrorCode=0};

            }
        }

        public void Stop()
        {
            Debug.LogWarning("Cannot stop a WWW request task!");
        }

        public void CheckForException()
        { 
        }

        /// <summary>
        /// Returns the shared request's own yield object, so the caller waits on the HTTP request
        /// directly.
        /// </summary>
        public object YieldUntilDone()
        {
            return _request.YieldUntilDone();
        }
        #endregion

        #region Backward Compatibility
        [System.Obsolete("Use OAuthRequest.IsDone")]
        public bool isDone(){ return _request.IsDone; }

        [System.Obsolete("Use OAuthRequest.YieldUntilDone")]
        public IEnumerator Wait()
        {
            // Polls IsDone once per frame by yielding null.
            while(!IsDone)
                yield return null;
        }
        #endregion


        private bool IsBusy(string busyKey)
        {
            // A key counts as busy only while its last request is still running.
            return _busy.ContainsKey(busyKey) && !_busy[busyKey].IsDone;
        }

        /// <summary>
        /// With Code 200, AccessToken, RefreshToken and Scope are set; otherwise Error and
        /// ErrorCode describe the failure.
        /// </summary>
        public class OAuthResponse
        {
            public OAuthResponse(){}
            public AccessToken AccessToken { get; set;}
            public string RefreshToken { get; set;}
            public string Scope { get; set;}
            public int Code { get; set;}
            public string Error { get; set;}
            public int ErrorCode { get; set;}
        }
    }
}
