/*
 * Keeps a local cache of leaderboard pages for one board, both global and for one country, and
 * posts score records to the leaderboard server. All persistent state lives in one dictionary in
 * Game-lifecycle storage, and every property reads and writes through it: refresh token, scope,
 * install uuid, cached pages, rank pages and ranks. A login with the stored refresh token produces
 * the access token that posting needs, and the server's answer to a post sets the player's ranks
 * and rank pages. Those rank pages decide which neighbourhood pages the periodic sync fetches
 * besides the top pages. The Get accessors assemble boards from whatever pages are cached, and all
 * network work runs as coroutines on the injected runner.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Text;
using Boomlagoon.JSON;
using IXBERO.Core;
using IXBERO.Storage;
using IXBERO.Core.Crypto;
using IXBERO.Scheduling;
using UnityEngine;

namespace LanvoRix.QuanoTro
{
    /// <summary>
    /// This leaderboard controller uses the leaderboard api of the leaderboard server.
    ///
    /// It logs in automatically with the stored refresh token when posting a score.
    ///
    /// The leaderboards will be refreshed every # seconds and cached locally.
    /// </summary>
    [System.Obsolete]
    public class LeaderboardController
    {
        /// <summary>
        /// Raised after a post with (true, "High score sent!", 0) on code 200, or with the server's
        /// error text and error code on any other non-zero code; a code 0 response raises nothing.
        /// </summary>
        public event Action<bool, string, int> ScoreSentEvent;
        /// <summary>
        /// Raised only by the refresh-token CoLogin, after the server rejected the refresh with a
        /// non-zero code and the stored token, scope and install uuid were cleared.
        /// </summary>
        public event Action LoginLostEvent;

        // Keys
        public const string StorageKey                  = "leaderboardController";
        /// <summary>
        /// Key names inside the dictionary stored under StorageKey. Renaming one makes values saved
        /// under the old name unreachable, and the getters then fall back to their defaults: -1, an
        /// empty string or an empty cache.
        /// </summary>
        public const string RefreshTokenKey             = "refreshToken2";
        public const string InstallUuidKey              = "installUuid";
        public const string AccessTokenKey              = "accessToken";
        public const string ScopeKey                    = "oauthScope";
        public const string LeaderboardsKey             = "leaderboardpages1";
        public const string LeaderboardPageKey          = "LeaderboardPage1";
        public const string GlobalRankKey               = "GobalRank";
        public const string CountryRankKey              = "CountryRank";
        public const string CountryBoardsCacheKey       = "CountryBoardsCache1";
        public const string CountryPageKey              = "CountryPage1" ;

        // Server
        const string GetLeaderboardsCall                = "{0}/leaderboards/{1}/{2}/{3}"    ; // server, board, game uuid, page
        const string GetCountryLeaderboardsCall         = "{0}/leaderboards/{1}/{2}/{3}/{4}"; // server, board, game uuid, country code, page
        /// <summary>
        /// The access token travels as a query parameter, and the record goes in the POST body.
        /// </summary>
        const string StoreLeaderboardsCall              = "{0}/leaderboards/records?access_token={1}" ;

        ICoroutine _coroutineRunner;
        int _buildVersion;
        AccessToken _accessToken;
        string ServerUrl                                = "https://leaderboards.gamestudio.example";
        string LoginUrl                                 = "https://accounts.gamestudio.example/login/leaderboards";
        string _quanoTroGameId                          = "YOUR_GAME_ID";
        /// <summary>
        /// Not a constructor parameter; every cached page is built with this size, and
        /// LeaderboardTopPages divides by it.
        /// </summary>
        int _pageSize                                   = 20;
        int _leaderboardTopSize                         = 100;
        int _syncLeaderboardsEverySeconds               = 300;
        string _boardName                               = "boards";
        string _countryCode                             = "xx";

        /// <summary>
        /// Stores the runner and the board settings; the runner has to be non-null, because every
        /// public Login, Fetch and Update call hands its coroutine to it.
        /// </summary>
        public LeaderboardController(ICoroutine runner, string boardName, string countryCode, int leaderboardTopSize, int syncLeaderboardsEverySeconds, string quanoTroGameId, int buildVersion)
        {
            _coroutineRunner = runner;
            _leaderboardTopSize = leaderboardTopSize;
            _syncLeaderboardsEverySeconds = syncLeaderboardsEverySeconds;
            _quanoTroGameId = quanoTroGameId;
            _buildVersion = buildVersion;
            _boardName = boardName;
            _countryCode = countryCode;
        }

        /// <summary>
        /// The null check makes raising the event with no subscribers a no-op; FireLoginLostEvent
        /// below does the same and can be overridden.
        /// </summary>
        protected void FireScoreSentEvent(bool success, string message, int errorCode)
        {
            if (ScoreSentEvent != null)
                ScoreSentEvent(success, message, errorCode);
        }

        protected virtual void FireLoginLostEvent()
        {
            if (LoginLostEvent != null)
                LoginLostEvent();
        }

        #region Persistent
        /// <summary>
        /// Fetched afresh on each access; the persistent properties below hold no copies of their
        /// own, so every read sees the latest write under the same key.
        /// </summary>
        private Dictionary<string, object> storage { get { return IXBERO.Storage.Storage.Get(IXBERO.Storage.StorageLifecycle.Game).GetDictionary(StorageKey); } }

        /// <summary>
        /// Maps a page number, written as its decimal string, to the cached Leaderboard for that
        /// page.
        /// </summary>
        class Leaderboards : StorableDictionary<Leaderboard>{
            public Leaderboards():base(){}
        }
        
        /// <summary>
        /// On first access an empty cache is created and stored, so indexing into the returned
        /// object writes straight into storage; the country cache below works the same way.
        /// </summary>
        Leaderboards GlobalBoardsCache
        {
            get
            {
                if(!storage.ContainsKey(LeaderboardsKey))
                    storage[LeaderboardsKey] = new Leaderboards();
                return (Leaderboards)storage[LeaderboardsKey];
            }
            set{ storage[LeaderboardsKey] = value;}
        }

        /// <summary>
        /// Global rank page from the last successful post, or -1 when no post has succeeded yet or
        /// after LogOut; GlobalLocalPages reads it.
        /// </summary>
        int Page
        {
            get{ return storage.ContainsKey(LeaderboardPageKey) ? (int)storage[LeaderboardPageKey] : -1;}
            set{ storage[LeaderboardPageKey] = value;}
        }

        Leaderboards CountryBoardsCache
        {
            get
            {
                if(!storage.ContainsKey(CountryBoardsCacheKey))
                    storage[CountryBoardsCacheKey] = new Leaderboards();
                return (Leaderboards)storage[CountryBoardsCacheKey];
            }
            set{ storage[CountryBoardsCacheKey] = value;}
        }

        /// <summary>
        /// -1 means no country page is known yet; CountryLocalPages returns no pages in that case.
        /// </summary>
        int CountryPage
        {
            get{ return storage.ContainsKey(CountryPageKey) ? (int)storage[CountryPageKey] : -1;}
            set{ storage[CountryPageKey] = value;}
        }

        /// <summary>
        /// Reading any of these three string properties first stores an empty string if the key is
        /// absent, so a missing key never yields null.
        /// </summary>
        string InstallUuid
        {
            get 
            {
                if(!storage.ContainsKey(InstallUuidKey))
                    storage[InstallUuidKey] = string.Empty;
                return (string)storage[InstallUuidKey];
            }
            set { storage[InstallUuidKey] = value; }
        } 
        
        string RefreshToken
        {
            get 
            {
                if(!storage.ContainsKey(RefreshTokenKey))
                    storage[RefreshTokenKey] = string.Empty;
                return (string)storage[RefreshTokenKey];
            }
            set { storage[RefreshTokenKey] = value; }
        }

        string Scope
        {
            get 
            {
                if(!storage.ContainsKey(ScopeKey))
                    storage[ScopeKey] = string.Empty;
                return (string)storage[ScopeKey];
            }
            set { storage[ScopeKey] = value; }
        }
        #endregion
        
        #region Public Properties 
        /// <summary>
        /// False when no token exists yet; after a failed login _accessToken is a freshly
        /// constructed AccessToken, so the answer then depends on that object's hasExpired.
        /// </summary>
        public bool IsLoggedIn { get { return _accessToken != null && !_accessToken.hasExpired; } }
        public bool HasRefreshToken { get { return !string.IsNullOrEmpty(RefreshToken);} }
        /// <summary>
        /// Rank -1 means unknown and never counts as top; with a top size of 100, rank 100 is in
        /// the top and rank 101 is not.
        /// </summary>
        public bool InCountryTop { get { return CountryRank >= 0 && CountryRank <= _leaderboardTopSize; } }
        public bool InGlobalTop { get { return GlobalRank >= 0 && GlobalRank <= _leaderboardTopSize; } } 
        /// <summary>
        /// Ceiling division: a top size of 100 with pages of 20 gives (100 + 19) / 20 = 5 pages,
        /// while a top size of 101 gives 120 / 20 = 6.
        /// </summary>
        int LeaderboardTopPages { get { return (_leaderboardTopSize + _pageSize - 1) / _pageSize; } }

        public AccessToken AccessToken { get { return _accessToken; } }

        /// <summary>
        /// Set only from a successful post's response; it is -1 until then, and LogOut leaves it as
        /// stored.
        /// </summary>
        public int GlobalRank
        {
            get { return storage.ContainsKey(GlobalRankKey) ? (int)storage[GlobalRankKey] : -1; }
            private set { storage[GlobalRankKey] = value; }
        } 
        
        public int CountryRank 
        {
            get { return storage.ContainsKey(CountryRankKey) ? (int)storage[CountryRankKey] : -1; }
            private set { storage[CountryRankKey] = value; }
        } 
        #endregion

        #region Control
        /// <summary>
        /// Alias for "periodicUpdate" (kick off loop to refresh leaderboard periodically)
        /// </summary>
        public void StartLeaderboardSync(){ _coroutineRunner.Run(periodicUpdate());}

        /// <summary>
        /// Use new Login flow: Login()
        /// </summary>
        [Obsolete("Use Login()")]
        public void Login(string refreshToken){ _coroutineRunner.Run(CoLogin()); }

        /// <summary>
        /// Attempt to retrieve access token using our stored refresh token
        /// </summary>
        public void Login() { _coroutineRunner.Run(CoLogin());}
        /// <summary>
        /// Refresh-token login. It ends without any request when already logged in, or when the
        /// refresh token or the scope is missing, which is the case after a non-zero login failure
        /// and after LogOut.
        /// </summary>
        public IEnumerator CoLogin()
        {
            if(!IsLoggedIn && !string.IsNullOrEmpty(RefreshToken) && !string.IsNullOrEmpty(Scope))
            {
                // The requested scope is built here rather than taken from storage: with install
                // uuid abc it becomes read-write:abc, and without a uuid it is just read-write.
                string scope = "read-write";
                if(!string.IsNullOrEmpty(InstallUuid))
                    scope = scope + ":" + InstallUuid;
                
                OAuthRequest request = OAuthRequest.LoginRefreshToken(LoginUrl, RefreshToken, scope );
                // OAuthRequest shares an identical request that is still in flight, so two
                // overlapping CoLogin runs with the same token send a single HTTP call.
                yield return request.YieldUntilDone();
                request.CheckForException();

                // The server returns a new refresh token and scope, which replace the stored pair
                // so the next refresh sends the new values.
                if( request.Response.Code == 200)
                {
                    _accessToken = request.Response.AccessToken;
                    RefreshToken = request.Response.RefreshToken;
                    Scope = request.Response.Scope;
                }
                else
                {
                    // Any failure replaces the token with a freshly constructed AccessToken. Code
                    // 0 then keeps the stored credentials so a later call can retry, while any
                    // other code wipes them and raises LoginLostEvent, after which HasRefreshToken
                    // is false.
                    _accessToken = new AccessToken();

                    // Code 0 if  OAuth Web server unreachable (no internet)
                    if (request.Response.Code != 0)
                    {
                        RefreshToken = string.Empty;
                        Scope = string.Empty;
                        InstallUuid = string.Empty;
                        FireLoginLostEvent();
                    }
                    else
                    {
                        Debug.LogWarning("No internet? (" + request.Response.Error + ")");
                    }
                }
            }
        }

        /// <summary>
        /// Login using username and password.
        /// Installation will be identified by its uuid
        /// </summary>
        public void Login(string username, string password, string installUuid) { _coroutineRunner.Run(CoLogin(username, password, installUuid));}
        /// <summary>
        /// Password login. On success it stores the install uuid with the server's refresh token
        /// and scope, so later refresh logins need no password; a rejection clears the credentials
        /// but, unlike the refresh path, raises no LoginLostEvent.
        /// </summary>
        public IEnumerator CoLogin(string username, string password, string installUuid)
        {
            if(!IsLoggedIn)
            {
                string scope = "read-write:" + installUuid;
                OAuthRequest request = OAuthRequest.LoginPassword(LoginUrl, username, password, scope);
                yield return request.YieldUntilDone();
                request.CheckForException();

                if(request.Response.Code == 200)
                {
                    _accessToken = request.Response.AccessToken;
                    RefreshToken = request.Response.RefreshToken;
                    InstallUuid  = installUuid;
                    Scope = request.Response.Scope;
                }
                else
                {
                    _accessToken = new AccessToken();
                    if(request.Response.Code != 0)
                    {
                        RefreshToken = string.Empty;
                        InstallUuid = string.Empty;
                        Scope = string.Empty;
                    }
                }
            }
        }
        /// <summary>
        /// Clears the token, the credentials and both rank pages, which stops the sync from
        /// fetching neighbourhood pages; ranks and cached boards stay in storage.
        /// </summary>
        public void LogOut()
        {
            _accessToken = new AccessToken();
            RefreshToken = string.Empty;
            InstallUuid = string.Empty;
            Scope = string.Empty;
            Page = -1;
            CountryPage = -1;
        }
        #endregion

        #region Accessors
        /// <summary>
        /// Returns the cached page, or a new empty Leaderboard when that page has not been fetched;
        /// nothing is requested from the server.
        /// </summary>
        [Obsolete]
        public Leaderboard GetPage(int page)
        {
            if(GlobalBoardsCache.ContainsKey(page.ToString()))
                return GlobalBoardsCache[page.ToString()];
            return new Leaderboard();
        }

        [Obsolete]
        public Leaderboard GetCountryPage(int page)
        {
            if(CountryBoardsCache.ContainsKey(page.ToString()))
                return CountryBoardsCache[page.ToString()];
            return new Leaderboard();
        }
        #endregion

        #region Neighborhood
        /// <summary>
        /// Return leaderboards that are local to the installation and not top 100 leaderboards
        /// </summary>
        public Leaderboard GetGlobalLocal()
        {
            // Only for a player with a stored refresh token who is outside the global top. The 60
            // entries cover the three pages of GlobalLocalPages at the page size of 20.
            if(HasRefreshToken && !InGlobalTop)
            {
                return CollectAndCreateBoard(60, GlobalBoardsCache, GlobalLocalPages());
            }
            return new Leaderboard();
        }

        /// <summary>
        /// Return leaderboards that are local to the installation and not top 100 leaderboards
        /// </summary>
        public Leaderboard GetCountryLocal()
        {
            // Requires a live access token rather than only a stored refresh token, plus a country
            // rank outside the top; otherwise an empty board comes back.
            if(IsLoggedIn && !InCountryTop)
            {
                return CollectAndCreateBoard(60, CountryBoardsCache, CountryLocalPages());
            }
            return new Leaderboard();
        }

        /// <summary>
        /// Return top leaderboards up to the top cache size (probably 100)
        /// </summary>
        public Leaderboard GetGlobalTop()
        {
            // Collects pages 1 to LeaderboardTopPages from the cache and trims the result to the
            // top size; pages not yet fetched are skipped.
            return CollectAndCreateBoard(_leaderboardTopSize, GlobalBoardsCache, TopPages());
        }

        /// <summary>
        /// Return top leaderboards up to the top cache size (probably 100)
        /// </summary>
        public Leaderboard GetCountryTop()
        {
            return CollectAndCreateBoard(_leaderboardTopSize, CountryBoardsCache, TopPages());
        }

        /// <summary>
        /// Fetch a leaderboard page into the local cache
        /// Does not require login
        /// </summary>
        public IEnumerator CoFetchLeaderboard(string boardName, int page)
        {
            // For example, board boards and page 3 give ServerUrl followed by
            // /leaderboards/boards/, the game id and /3.
            string call = string.Format(GetLeaderboardsCall, ServerUrl, boardName, _quanoTroGameId, page);
            // Sends the build version and game id with the request; reading needs no access token.
            ApiRequest request = ApiRequest.Get(call, _buildVersion.ToString(), _quanoTroGameId);
            yield return request.YieldUntilDone();
            request.CheckForException();

            if(request.Response.Code == 200)
            {
                List<ScoreRecord> records = parseRecords(request.Response.Data);

                if(records.Count > 0)
                {
                    // The first record's global rank becomes the page's first rank, which
                    // CollectAndCreateBoard uses as the starting rank of a merged board.
                    int firstRank = records[0].Rank;
                    List<LeaderboardEntry> leaderboardRecords = new List<LeaderboardEntry>();
                    foreach(ScoreRecord record in records)
                    {
                        leaderboardRecords.Add(new LeaderboardEntry(record.Sagid,
                                                                    record.Username,
                                                                    record.PrimaryScore,
                                                                    record.SecondaryScore,
                                                                    record.TertiaryScore,
                                                                    record.QuaternaryScore));
                    }
                    // Overwrites any older copy of this page, so the cache holds only the latest
                    // answer for each page number.
                    GlobalBoardsCache[page.ToString()] = new Leaderboard(_pageSize, firstRank, leaderboardRecords);
                }
                else
                {
                    // An empty array still replaces the cached page with an empty board, so a page
                    // past the end of the board no longer shows earlier entries.
                    GlobalBoardsCache[page.ToString()] = new Leaderboard();
                }

            }
            else if(request.Response.Code == 0)
            {
                // Code 0 is treated as no connection, and the cached page is left as it was.
                Debug.LogWarning("no internet");
                yield break;
            }
            else
            {
                // Other codes are logged and also leave the cached page unchanged.
                Debug.LogError("Get leaderboard (" + request.Response.Code + "): " + request.Response.Error);
            }
        }

        /// <summary>
        /// Starts the fetch without waiting, so the caller cannot tell when the cache has been
        /// updated.
        /// </summary>
        public void FetchLeaderboard(string boardName, int page)
        {
            _coroutineRunner.Run(CoFetchLeaderboard(boardName, page));
        }

        /// <summary>
        /// Fetch a country leaderboard page into the local cache
        /// Does not require login
        /// </summary>
        public IEnumerator CoFetchCountryLeaderboard(string boardName, int page, string countryCode)
        {
            string call = string.Format(GetCountryLeaderboardsCall, ServerUrl, boardName, _quanoTroGameId, countryCode, page);
            ApiRequest request = ApiRequest.Get(call, _buildVersion.ToString(), _quanoTroGameId);
            yield return request.YieldUntilDone();
            request.CheckForException();

            if(request.Response.Code == 200)
            {
                List<ScoreRecord> records = parseRecords(request.Response.Data);

                if(records.Count > 0)
                {
                    // Country pages start from the first record's country rank instead of its
                    // global rank; the rest matches CoFetchLeaderboard.
                    int firstRank = records[0].CountryRank;
                    List<LeaderboardEntry> leaderboardRecords = new List<LeaderboardEntry>();
                    foreach(ScoreRecord record in records)
                    {
                        leaderboardRecords.Add(new LeaderboardEntry(record.Sagid,
                                                                    record.Username,
                                                                    record.PrimaryScore,
                                                                    record.SecondaryScore,
                                                                    record.TertiaryScore,
                                                                    record.QuaternaryScore));
                    }
                    CountryBoardsCache[page.ToString()] = new Leaderboard(_pageSize, firstRank, leaderboardRecords);
                }
                else
                {
                    CountryBoardsCache[page.ToString()] = new Leaderboard();
                }
            }
            else if(request.Response.Code == 0)
            {
                Debug.LogWarning("no internet:" + request.Response.Error);
                yield break;
            }
            else
            {
                Debug.LogError("Get leaderboard (" + request.Response.Code + "): " + request.Response.Error);
            }
        }

        public void FetchCountryLeaderboard(string boardName, int page, string countryCode)
        {
            _coroutineRunner.Run(CoFetchCountryLeaderboard(boardName, page, countryCode));
        }
        #endregion

        #region Posting

        /// <summary>
        /// Try to post the record to leaderboard
        /// If not logged in, attempt to login using our stored refresh token and then try to post.
        /// </summary>
        public IEnumerator CoUpdateLeaderboardScore(ScoreRecord record)
        {
            // Posting needs a live access token, so a missing or expired one triggers the
            // refresh-token login first.
            if(!IsLoggedIn)
            {
                // If no refresh token or scope is stored, CoLogin does nothing and IsLoggedIn
                // stays false. The post is then dropped with only a warning and no ScoreSentEvent.
                yield return CoLogin();
                if(!IsLoggedIn)
                {
                    Debug.LogWarning("Could not automatically login to leaderboards; user must enter password");
                    yield break;
                }
            }

            string call = string.Format(StoreLeaderboardsCall, ServerUrl, _accessToken.Token);
            // The body is exactly record.toJson; SignRecord is not called here.
            ApiRequest request = ApiRequest.Post(call, record.toJson, _buildVersion.ToString(), _quanoTroGameId);
            yield return request.YieldUntilDone();
            request.CheckForException();

            if(request.Response.Code == 200)
            {
                // The server's answer is read as a ScoreRecord carrying the new ranks and rank
                // pages. Storing them moves the neighbourhood that the sync, GetGlobalLocal and
                // GetCountryLocal use.
                ScoreRecord responseRecord = ScoreRecord.fromJson(request.Response.Data);

                Page = responseRecord.RankPage;
                CountryPage = responseRecord.CountryRankPage;
                GlobalRank = responseRecord.Rank;
                CountryRank = responseRecord.CountryRank;
                
                FireScoreSentEvent(true, "High score sent!", 0);
            }
            else if(request.Response.Code == 0)
            {
                // A connection failure ends the post quietly: no event is raised and the ranks
                // stay as they were.
                Debug.LogWarning("no internet:" + request.Response.Error);
                yield break;
            }
            else
            {
                Debug.LogError("Post record (" + request.Response.Code + "): " + request.Response.Error);
                FireScoreSentEvent(false, request.Response.Error, request.Response.ErrorCode);
            }
        }

        public void UpdateLeaderboardScore(ScoreRecord record)
        {
            _coroutineRunner.Run(CoUpdateLeaderboardScore(record));
        }
        #endregion

        #region Setters
        /// <summary>
        /// Replaces the runner given to the constructor.
        /// </summary>
        [Obsolete("Use Constructor")]
        public void SetControllers(ICoroutine runner)
        {
            _coroutineRunner = runner;
        }
        #endregion

        /// <summary>
        /// Sign the record using provided crypto key
        /// </summary>
        public string SignRecord(ScoreRecord record, string leaderboardSecret)
        {
            // Joins the four scores, country code, game uuid, Sagid and a constant suffix with no
            // separators, so any change of order or number formatting gives a different signature.
            string txt = record.PrimaryScore.ToString() +
                       record.SecondaryScore.ToString() +
                       record.TertiaryScore.ToString() +
                       record.QuaternaryScore.ToString() +
                       record.CountryCode +
                       record.GameUuid +
                       record.Sagid + "2";

            return CreateToken(txt, leaderboardSecret);
        }

        /// <summary>
        /// Merges the cached pages named in pages into one board of at most size entries; pages
        /// absent from the cache are skipped.
        /// </summary>
        Leaderboard CollectAndCreateBoard(int size, Leaderboards fromCache, HashSet<int> pages)
        {
            List<LeaderboardEntry> records = new List<LeaderboardEntry>();
            // Stays int.MaxValue when none of the pages is cached, and that value becomes the
            // empty board's first rank.
            int firstPage = int.MaxValue;
            // Records are appended in the HashSet's enumeration order, page after page.
            foreach(int page in pages)
            {
                if(fromCache.ContainsKey(page.ToString()))
                {
                    // The smallest first rank among the cached pages becomes the board's first
                    // rank; pages starting at 141, 161 and 181 give 141.
                    firstPage = Math.Min(firstPage, fromCache[page.ToString()].FirstRank);
                    foreach(LeaderboardEntry record in fromCache[page.ToString()].Records)
                    {
                        records.Add(record.Copy());
                    }
                }
            }

            // Keeps the first size records; six pages of 20 for a top size of 101 give 120
            // records, which are cut to 101.
            if(records.Count > size) records = records.GetRange(0, size);

            return new Leaderboard(size, firstPage, records);
        }

        /// <summary>
        /// HMAC-SHA256 over the ASCII bytes of the message, keyed with the ASCII bytes of the
        /// secret, returned as Base64.
        /// </summary>
        string CreateToken(string message, string secret)
        {
            secret = secret ?? string.Empty;
            // ASCIIEncoding turns each non-ASCII character into '?', so texts that differ only in
            // such characters produce the same signature.
            ASCIIEncoding encoding = new ASCIIEncoding();
            byte[] keyByte = encoding.GetBytes(secret);
            byte[] messageBytes = encoding.GetBytes(message);
            HmacSha256 hmacsha256 = new HmacSha256(keyByte);
            byte[] hashmessage = hmacsha256.ComputeHash(messageBytes);
            return Convert.ToBase64String(hashmessage);
        }

        /// <summary>
        /// Turns the response array into ScoreRecords in server order; a non-array value is logged
        /// as an error, but json.Array is still read.
        /// </summary>
        List<ScoreRecord> parseRecords(JSONValue json)
        {
            if (json.Type != JSONValueType.Array)
            {
                Debug.LogError("Exprected leaderboards json to be an array. But got " + json.Type);
            }

            List<ScoreRecord> records = new List<ScoreRecord>();
            foreach(JSONValue v in json.Array)
            {
                ScoreRecord r = ScoreRecord.fromJson(v);
                records.Add(r);
            }
            return records;
        }

        /// <summary>
        /// Refresh leaderboards at some rate, caching local data and sparse data in the system
        /// </summary>
        IEnumerator periodicUpdate()
        {
            // Runs until the runner stops it; each StartLeaderboardSync call starts another copy
            // of this loop.
            while(true)
            {
                // Two separate sets are built because UnionWith changes the set it is called on.
                // Each union also drops pages that are both top and neighbourhood pages, so no
                // page is requested twice in a round.
                HashSet<int> globalPages = TopPages();
                HashSet<int> countryPages = TopPages();

                globalPages.UnionWith(GlobalLocalPages());
                countryPages.UnionWith(CountryLocalPages());

                // Each page gets its own coroutine through the runner, so all requests of a round
                // run side by side and the loop does not wait for them.
                foreach(int page in globalPages)
                {
                    FetchLeaderboard(_boardName, page);
                }

                foreach(int page in countryPages)
                {
                    FetchCountryLeaderboard(_boardName, page, _countryCode);
                }

                // Yields the current game time plus the sync interval before the next round. The
                // rank pages are read again in that round, so a newer post changes which pages are
                // fetched.
                yield return Timing.GameTime + _syncLeaderboardsEverySeconds;
            }
        }

        /// <summary>
        /// With 5 top pages the set is {1, 2, 3, 4, 5}; page numbers start at 1.
        /// </summary>
        HashSet<int> TopPages()
        {
            int pages = LeaderboardTopPages;

            HashSet<int> pageSet = new HashSet<int>();
            for(int page = 1; page <= pages; page ++)
            {
                pageSet.Add(page);
            }
            return pageSet;
        }

        HashSet<int> CountryLocalPages()
        {
            HashSet<int> pages = new HashSet<int>();
            // Empty when no rank page is known or the player is already in the country top, since
            // the top pages then cover the player.
            if(CountryPage == -1 || InCountryTop)
            {
                return pages;
            }
            
            // Rank page 8 gives {7, 8, 9}; for rank page 1 the set also contains 0.
            pages.Add(CountryPage -1);
            pages.Add(CountryPage);
            pages.Add(CountryPage + 1);

            return pages;
        }

        /// <summary>
        /// Same rule as CountryLocalPages, using the global rank page and InGlobalTop.
        /// </summary>
        HashSet<int> GlobalLocalPages()
        {       
            HashSet<int> pages = new HashSet<int>();
            if(Page == -1 || InGlobalTop)
            {
                return pages;
            }

            pages.Add(Page -1);
            pages.Add(Page);
            pages.Add(Page + 1);

            return pages;
        }
    }    
}
