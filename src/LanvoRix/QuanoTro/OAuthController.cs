/*
 * Performs OAuth token requests for two separate login kinds, player and install, by sending
 * form-encoded POSTs through an injected IHttpController and reporting the outcome only through
 * events. SetControllers has to be called first; until then every login call only logs a warning.
 * Each kind has its own busy flag, set when a request starts and cleared in HandleResponse or
 * HandleError. A login of a kind that is still busy is ignored without notice. Both the password
 * grant and the refresh-token grant end in HandleResponse, which turns the JSON body into an
 * AccessToken or into a failure event.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Boomlagoon.JSON;

namespace LanvoRix.QuanoTro
{
    [Serializable]
    public class OAuthController
    {
        /// <summary>
        /// Login events carry the access token, the refresh token and the grant type constant;
        /// failure events carry the code, the message and the grant type.
        /// </summary>
        public event Action<AccessToken, string, string> PlayerLoginEvent;
        public event Action<int, string, string> PlayerLoginFailedEvent;
        public event Action<AccessToken, string, string> InstallLoginEvent;
        public event Action<int, string, string> InstallLoginFailedEvent;
        public string OAuthResource = string.Empty ;
        string Servername = "https://accounts.gamestudio.example/login/";

        /// <summary>
        /// These values also index _loginBusy, so only 0 and 1 are valid login types.
        /// </summary>
        public static int PLAYER_LOGIN = 1;
        public static int INSTALL_LOGIN = 0;
        public static string GRANT_TYPE_PASSWORD = "password";
        public static string GRANT_TYPE_REFRESHTOKEN = "refreshtoken";
        
        /// <summary>
        /// Raises only the event that matches the given login type, and nothing happens when that
        /// event has no subscriber.
        /// </summary>
        protected virtual void FireLoginFailedEvent(int type, int code, string message, string grantType)
        {
            if(type == INSTALL_LOGIN && InstallLoginFailedEvent!=null)
                InstallLoginFailedEvent(code, message, grantType);
            if(type == PLAYER_LOGIN && PlayerLoginFailedEvent != null)
                PlayerLoginFailedEvent(code, message, grantType);
        }

        protected virtual void FireLoginEvent(int type, AccessToken accessToken, string refreshToken, string grantType)
        {
            if(type == INSTALL_LOGIN && InstallLoginEvent!=null)
                InstallLoginEvent(accessToken, refreshToken, grantType);
            if(type == PLAYER_LOGIN && PlayerLoginEvent != null)
                PlayerLoginEvent(accessToken, refreshToken, grantType);
        }

        IHttpController _http;
        Dictionary<string, string> headers = new Dictionary<string, string>{
                { "Content-Type", "application/x-www-form-urlencoded" }
        };
        /// <summary>
        /// Busy flags indexed by login type: entry 0 for install logins, entry 1 for player logins.
        /// </summary>
        List<bool> _loginBusy = new List<bool>{false, false};
        string _gameUuid = string.Empty;
        int _gameBuild = 0;

        /// <summary>
        /// OAuthResource is appended to the fixed server prefix and selects the endpoint.
        /// </summary>
        string LoginEndPoint { get{ return Servername + OAuthResource; }}

        /// <summary>
        /// Get Accesstoken and store user/scope for auto login for the player
        /// </summary>
        public void LoginPlayer(string username, string password, string scope){ Login(username, password, scope, PLAYER_LOGIN); }
        public void LoginPlayer(string refreshToken, string scope){ Login(refreshToken, scope, PLAYER_LOGIN); }

        /// <summary>
        /// Get Accesstoken and store user/scope for auto login for the installation/device
        /// </summary>
        public void LoginInstall(string installUuid, string installSecret, string scope){ Login(installUuid, installSecret, scope, INSTALL_LOGIN); }
        public void LoginInstall(string refreshToken, string scope){ Login(refreshToken, scope, INSTALL_LOGIN); }

        /// <summary>
        /// Set the controllers needed to perform communication with the QuanoTro OAuth server
        ///
        /// OAuthController requires an Http Controller for communication
        /// </summary>
        public void SetControllers(IHttpController http, string gameUuid, int gameBuild)
        {
            _http = http;
            _gameUuid = gameUuid;
            _gameBuild = gameBuild;
        }

        /// <summary>
        /// Password grant; apart from the form fields it follows the same steps as the
        /// refresh-token overload.
        /// </summary>
        void Login(string username, string password, string scope, int type)
        {
            if(_http != null && !_loginBusy[type])
            {
                // Adds unity=1 after ? or &, depending on whether OAuthResource already carries a
                // query string, then the game uuid and build; build 42 ends the URL with &v=42.
                string loginEndpoint = LoginEndPoint + (LoginEndPoint.Contains("?") ? "&unity=1" : "?unity=1");
                loginEndpoint += "&app="+ _gameUuid + "&v=" + _gameBuild;
                                       
                const string grantType = "password";
                WWWForm form = new WWWForm();
                form.AddField("scope", scope);
                form.AddField("grant_type", grantType);
                form.AddField("password", password);
                form.AddField("username", username);

                // Set before posting, so a second call of the same type made while waiting is
                // dropped by the check above.
                _loginBusy[type] = true;
                _http.Post(loginEndpoint, 
                            form.data, 
                            headers,
                            (code, response)=>{ HandleResponse(code, response, type, GRANT_TYPE_PASSWORD);},
                            (code, response)=>{HandleError(code, response, type, GRANT_TYPE_PASSWORD);});
            }
            else if(_http == null)
            {
                Debug.LogWarning("Http controller of oAuth (" + LoginEndPoint + ") not set!");
            }
        }

        /// <summary>
        /// Refresh grant; the form field says refresh_token, while the events report
        /// GRANT_TYPE_REFRESHTOKEN.
        /// </summary>
        void Login(string refreshToken, string scope, int type)
        {
            if(_http != null && !_loginBusy[type])
            {
                string loginEndpoint = LoginEndPoint + (LoginEndPoint.Contains("?") ? "&unity=1" : "?unity=1");
                loginEndpoint += "&app="+ _gameUuid + "&v=" + _gameBuild;

                const string grantType = "refresh_token";
                WWWForm form = new WWWForm();
                form.AddField("scope", scope);
                form.AddField("grant_type", grantType);
                form.AddField("refresh_token", refreshToken);

                _loginBusy[type] = true;
                _http.Post(loginEndpoint, 
                           form.data, 
                           headers,
                           (code, response)=>{ HandleResponse(code, response, type, GRANT_TYPE_REFRESHTOKEN);},
                           (code, response)=>{HandleError(code, response, type, GRANT_TYPE_REFRESHTOKEN);}); 
            }
            else if(_http == null)
            {
                Debug.LogWarning("Http controller of oAuth (" + LoginEndPoint + ") not set!");
            }
        }

        /// <summary>
        /// Runs on any HTTP success. A body that is not JSON, or one carrying both code and
        /// message, goes to HandleError, which also clears the busy flag.
        /// </summary>
        void HandleResponse(int code, string response, int type, string grantType)
        {
            JSONObject result = JSONObject.Parse(response);
            if(result == null)
            {
                HandleError(0, string.Empty, type, grantType);
                return;
            }

            if(result.ContainsKey("code") && result.ContainsKey("message"))
            {
                HandleError((int)result.GetNumber("code"), result.GetString("message"), type, grantType);
                return;
            }

            // We have an access token
            string tokenType = result.GetString("token_type");
            // The token type is compared ignoring case; any other type is handled as an error
            // with code 0.
            if(!string.Equals(tokenType, "bearer", StringComparison.OrdinalIgnoreCase))
            {
                Debug.LogWarning("OAuth server returned unexpected token type: " + tokenType);
                HandleError(0, "OAuth server returned unexpected token type: " + tokenType, type, grantType);
            }
            else
            {
                string accessTokenString = result.GetString("access_token");
                string refreshToken = result.GetString("refresh_token");
                string scope = result.GetString("scope");
                // expires_in counts seconds from now; 3600 gives an expiry one hour after this
                // response is handled, in UTC.
                DateTime expireTime = DateTime.UtcNow.AddSeconds((int)result.GetNumber("expires_in"));
            
                AccessToken accessToken = new AccessToken(accessTokenString, scope, expireTime);
                // Cleared before the event is raised, so a handler can start another login of the
                // same type.
                _loginBusy[type] = false;
            
                FireLoginEvent(type, accessToken, refreshToken, grantType);
            }
        }

        /// <summary>
        /// Clears the busy flag on every failure path; an empty message only adds a generic warning
        /// before the failure event.
        /// </summary>
        void HandleError(int code, string message, int type, string grantType)
        {
            if(string.IsNullOrEmpty(message))
                Debug.LogWarning("Unknown error when connecting to OAuth server");
            
            _loginBusy[type] = false;
            FireLoginFailedEvent(type, code, message, grantType);
        }
    }
}
