/*
 * Signs a player in through the Facebook SDK and ties that identity to the game server. A login,
 * or an automatic relogin during Initialize, runs LoadUser's chain: fetch the Graph API name and
 * picture, POST user/load for the server id and token, then post every page of friend ids to
 * user/connections. Only when all of these succeed is currentSession set and OnUserAuthenticated
 * raised. The static initializing, initialized and authenticating flags stop overlapping calls,
 * and any failure in the chain goes through OnAuthenticationError, which also logs out. With the
 * disable_facebook setting on, Initialize, Login and LoadSocialInfo return at once.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

namespace UserData
{
	public static class SocialWrapper
	{
	    /// <summary>
	    /// Pairs the server's player record with its API token; it becomes currentSession only
	    /// after the friends sync succeeds.
	    /// </summary>
	    public class Session
	    {
	        public SocialUser player;
	        public string token; 
	    }

	    private struct SocialData
        {
            public string name;
            public string picture;
        }
		
		public const string DEFAULT_PERMISSIONS = "user_friends";
		
	    /// <summary>
	    /// Set while FB.Init is pending; Login refuses to start while it is true.
	    /// </summary>
	    private static bool initializing;
        /// <summary>
        /// Set once FB.Init has called back, and also after a relogin attempt whether or not it
        /// succeeded; nothing here sets it back to false.
        /// </summary>
        private static bool initialized;
        /// <summary>
        /// True from the start of a login or relogin until that attempt ends; Login refuses to
        /// start while it is true.
        /// </summary>
        private static bool authenticating;

        private static Session currentSession;

		private static Converter<SocialUser, string> aap;

        public static event Action<SocialUser> OnUserAuthenticated;
        public static event Action OnUserAuthenticationFailed;
        public static event Action OnUserDisconnected;
		
        /// <summary>
        /// One-element array reused by every single-user LoadSocialInfo call instead of allocating
        /// one per call.
        /// </summary>
        private static SocialUser[] singleUserWrapper = new SocialUser[1];
		
		/// <summary>
		/// Read from the settings section under disable_facebook, defaulting to false, and used as
		/// a bool by IsAvailable.
		/// </summary>
		private static Localization.Bool fbDisabled = new Localization.Bool("settings", "disable_facebook", false);
		
		public static bool IsAvailable {
			get { return !fbDisabled; }
		}
	    
	    public static bool IsAuthenticating 
	    { 
	        get { return authenticating; }
	    }

	    public static bool IsLoggedIn
	    {
	        // Reflects the game session, not the Facebook one: FB can be logged in while this
	        // stays false until LoadUser's whole chain succeeds.
	        get { return CurrentUser != null; }
	    }

	    public static SocialUser CurrentUser 
	    {
	        get { return currentSession == null ? null : currentSession.player; }
	    }

	    public static string CurrentApiToken
	    {
	        get { return currentSession == null ? null : currentSession.token; }
	    }

        public static void Initialize(Action callback)
        {
			// With Facebook disabled the callback still runs so callers can continue, but
			// initialized stays false.
			if (!IsAvailable)
			{
				Log("Facebook not available.");
				if (callback != null) { callback(); }
				return;
			}

            // A repeated call returns without running its callback, so only the first caller hears
            // back.
            if (initializing || initialized)
            {
                Log("Cannot initialize\ninitializing: " + initializing + ", initialized: " + initialized, true);
                return;
            }

            initializing = true;

            FB.Init(delegate()
            {
                // Covers an init callback that arrives after initialized is already set; it then
                // only clears initializing.
                if (initialized)
                {
                    initializing = false;
                    return;
                }

                Log("Facebook SDK Initialized");

                // Automatic relogin
                if (FB.IsLoggedIn && !IsLoggedIn)
                {
                    // Marks the relogin as an authentication so a concurrent Login is refused; the
                    // user's id comes from the session the SDK restored.
                    authenticating = true;

                    var user = new SocialUser
                    {
                        socialId = FB.UserId,
                        socialPlatform = SocialPlatformId.facebook,
                    };

                    user.LoadUser(delegate(bool success)
                    {
                        if (success)
                            Log("Session resumed:\n" + user.ToString());
                        else
                            Log("Auto login failed.", true);

                        // Initialization counts as done whether the relogin succeeded or not, and
                        // the callback runs in both cases; on failure LoadUser has already logged
                        // out.
                        initialized = true;
                        initializing = false;
                        authenticating = false;
                        if (callback != null) { callback(); }
                    });
                }
                else
                {
                    initialized = true;
                    initializing = false;
					if (callback != null) { callback(); }
                }
            });
        }

        public static void Login(Action<bool> callback)
        {
			if (!IsAvailable)
			{
				Log("Unable to login. Facebook has been disabled.", true);
				if (callback != null) { callback(false); }
				return;
			}
			
            // A refused login returns without calling back; only the disabled case above calls
            // back with false.
            if (authenticating || initializing)
            {
                Log("Unable to login. Another authentication is still running.", true);
                return;
            }

            authenticating = true;

            // Without initialization, Initialize runs first. Its automatic relogin may already
            // produce a session; otherwise authenticating is cleared so the retried Login passes
            // the guard and, with initialized now true, reaches FB.Login.
            if (!initialized)
            {
                Initialize(delegate()
                {
                    if (IsLoggedIn)
                    {
						if (callback != null) { callback(true); }
                    }
                    else
                    {
                        authenticating = false;
                        Login(callback);
                    }
                });
                return;
            }
            
            Log("Starting FB login");

            // Asks for DEFAULT_PERMISSIONS; only a result with no error text and a user_id goes on
            // to LoadUser.
            FB.Login(DEFAULT_PERMISSIONS, delegate(FBResult fbResult)
            {
                // A cancelled login dialog reports no error but names no user, and fails like one.
                var socialUser = string.IsNullOrEmpty(fbResult.Error) ? GetUserFromLoginResult(fbResult) : null;
                if (socialUser != null)
                {
                    // LoadUser reports the final outcome through the caller's callback and clears
                    // authenticating itself, on success or through OnAuthenticationError.
                    socialUser.LoadUser(callback);

                }
                else
                {
                    // OnAuthenticationError clears authenticating and logs out before the caller
                    // hears false.
                    OnAuthenticationError("Unable to login to Facebook.");
                    if (callback != null) { callback(false); }
                }
            });            
        }

        public static void Logout()
        {
			// The FB session is closed only when Facebook is available; the game session below is
			// cleared either way.
			if (IsAvailable && FB.IsLoggedIn) { FB.Logout(); }
			
            // OnUserDisconnected fires only when a game session existed; with no session this
            // method only closes the FB side.
            if (IsLoggedIn)
            {
                currentSession = null;
                Log("Logged out.");
                if (OnUserDisconnected != null)
                    OnUserDisconnected();
            }
        }

        public static void LoadSocialInfo(this SocialUser user, Action<bool> callback = null)
        {
            // Puts the user in the shared one-element array and runs the array overload on it.
            singleUserWrapper[0] = user;
            LoadSocialInfo(singleUserWrapper, callback);
        }

        public static void LoadSocialInfo(this SocialUser[] users, Action<bool> callback = null)
        {
			if (!IsAvailable)
			{
				Log("Unable to load info. Facebook has been disabled.", true);
				if (callback != null) { callback(false); }
				return;
			}
			
            // Example: users with ids 1 and 2 give /?ids=1,2&fields=first_name,picture, so one
            // Graph request covers all users.
            var ids = Array.ConvertAll<SocialUser, string>(users, (user) => user.socialId);
            var queryString = string.Format("/?ids={0}&fields=first_name,picture", string.Join(",", ids));

            Log("Loading user details:\n" + queryString);

            FB.API(queryString, HttpMethod.GET, delegate(FBResult result)
            {
                try
                {
                    // The response maps each requested id to its fields. A missing id, an
                    // unexpected shape or a bad is_silhouette value throws and lands in the catch,
                    // and users handled before it stay updated.
                    var returnData = (Hashtable) JSON.JsonDecode(result.Text);

                    for (int i = 0; i < users.Length; ++i)
                    {
                        SocialUser user = users[i];
                        var socialId = user.socialId;
                        var userInfo = (Hashtable) returnData[socialId];

                        var pictureData = (Hashtable) ((Hashtable) userInfo["picture"])["data"];

                        user.name = userInfo["first_name"].ToString();
                        // A default silhouette picture is stored as an empty pictureUrl, so only
                        // real photos keep a URL.
                        user.pictureUrl = bool.Parse(pictureData["is_silhouette"].ToString()) ? 
                            string.Empty : pictureData["url"].ToString();

                        Log("Created user:\n" + user.ToString());
                    }

                    if (callback != null) callback(true);
                }
                catch (Exception e)
                {
                    Log("Unable to load social info: " + e.ToString(), true);
                    if (callback != null) callback(false);
                }
            });
        } 

	    /// <summary>
	    /// Runs the three steps in order because each needs the one before it: user/load sends the
	    /// name and picture just fetched, and the friends upload needs the token that user/load
	    /// returns. Each failure raises OnAuthenticationError before reporting false.
	    /// </summary>
	    private static void LoadUser(this SocialUser user, Action<bool> callback)
	    {
	        Log("Facebook logged in. Start loading user data loading.");

	        user.LoadSocialInfo(delegate(bool socialSuccess)
	        {
	            if (socialSuccess)
	            {
                    user.LoadUserFromServer(delegate(bool serverSuccess, Session session)
					{	                    
                        if (serverSuccess)
                        {
                            session.player.SyncConnections(session.token, delegate(bool success)
                            {
                                if (success)
                                {
                                    // currentSession is set before the callback and the event, so
                                    // IsLoggedIn and CurrentUser already hold inside them.
                                    currentSession = session;
                                    authenticating = false;
									
									if (callback != null) { callback(true); }
	                                if (OnUserAuthenticated != null) { OnUserAuthenticated(CurrentUser); }
                                }
                                else
                                {
                                    OnAuthenticationError("Unable to sync friendslist.");
                                    if (callback != null) callback(false);
                                }
                            });
                        }
                        else
                        {                            
                            OnAuthenticationError("Unable to load user id from server.");
                            if (callback != null) callback(false);
                        }
                    });
	            }
	            else
	            {
	                OnAuthenticationError("Unable to load user data from Facebook.");
	                if (callback != null) callback(false);
	            }
	        });
	    }

        /// <summary>
        /// Posts the Facebook identity to user/load. On success the server's player id is copied
        /// onto this SocialUser, which then replaces the session's player, so the session carries
        /// both the server id and the Facebook name and picture.
        /// </summary>
        private static void LoadUserFromServer(this SocialUser socialUser, Action<bool, Session> callback)
        {
            string serviceURL = "user/load";
            var parameters = new Dictionary<string, string>();
            parameters.Add("social_id", socialUser.socialId);
            // The platform is sent as the lowercased enum name, e.g. facebook.
            parameters.Add("social_platform", socialUser.socialPlatform.ToString().ToLower());
            parameters.Add("name", socialUser.name);
            parameters.Add("picture", socialUser.pictureUrl);

            Web.Invoke(serviceURL, parameters, delegate(Web.ResponseCode code, Session session)
            {
                var success = code == Web.ResponseCode.SUCCESS;

                if (success)
                {
                    socialUser.id = session.player.id;
                    session.player = socialUser;
                }

                // The session is passed on even when the call failed; LoadUser reads it only after
                // success.
                if (callback != null)
                    callback(success, session);

            }, Web.RequestMethod.POST);
        }

        private static void SyncConnections(this SocialUser user, string sessionToken, Action<bool> callback)
        {
            // Fetches every friend id from Facebook, then uploads them with the session token; a
            // failed fetch reports false without contacting the server.
            user.LoadFacebookFriendIds(delegate(bool success, string[] socialIds)
            {
                if (success)
                {
                    UploadFriendIdsToServer(sessionToken, user.socialPlatform, socialIds, callback);
                }
                else if (callback != null)
                    callback(false);
            });
        }

        private static void LoadFacebookFriendIds(this SocialUser user, Action<bool, string[]> callback)
        {
            Log("Loading friends from Facebook.");
            
            // Only the first page comes from FB.API; LoadNextPages follows any further pages and
            // hands back all entries together.
            FB.API("me/friends?fields=id", HttpMethod.GET, delegate(FBResult result)
            {
                LoadNextPages(result, delegate(bool success, ArrayList dataSet)
                {
                    if (success)
                    {
                        Log(string.Format("Fetched {0} friends from Facebook.", dataSet.Count));

                        var ids = new string[dataSet.Count];

                        for (int i = 0; i < dataSet.Count; ++i)
                        {
                            // Each entry is a Hashtable from the decoded data array and only its
                            // id is kept, e.g. two friends give a two-element id array.
                            var friend = (Hashtable) dataSet[i];
                            ids[i] = friend["id"].ToString();
                        }

                        callback(true, ids);
                    }
                    else
                        callback(false, null);
                });
            });
        }

        private static void UploadFriendIdsToServer(string token, SocialPlatformId platform, string[] friendIds, Action<bool> callback)
        {
            // With no friends the server call is skipped and the sync counts as success.
            if (friendIds.Length > 0)
            {
                Log("Syncing social connection ids.");
                
                string serviceURL = "user/connections";
                var parameters = new Dictionary<string, object>();
                parameters.Add("token", token);
                parameters.Add("social_platform", platform.ToString().ToLower());
                // The ids array goes into the JSON body as a list; unlike user/load, this request
                // sends a prebuilt JSON string.
                parameters.Add("connections", friendIds);
                var body = JSON.ToJson(parameters);

                Web.Invoke(serviceURL, body, delegate(Web.ResponseCode code)
                {
                    var success = code == Web.ResponseCode.SUCCESS;
					
                    if (success) 
                    { 
                        Log("Connections synced: " + code.ToString()); 
                    
                    }
                    else
                    {
                        Log("Unable to sync connections: " + code.ToString(), true);
                    }
                    
                    if (callback != null) 
                        callback(success);
                    
                }, Web.RequestMethod.POST);
            }
            else
            {
                Log("No friend ids to sync.");
                callback(true);
            }
        }

        /// <summary>
        /// Null when the login response JSON holds no "user_id".
        /// </summary>
        private static SocialUser GetUserFromLoginResult(FBResult result)
        {
            // A body that decodes to null also yields null rather than a user.
            var dataHash = (Hashtable)JSON.JsonDecode(result.Text);
            if (dataHash == null || dataHash["user_id"] == null) { return null; }

            var userId = dataHash["user_id"].ToString();
            var user = new SocialUser {socialId = userId, socialPlatform = SocialPlatformId.facebook};

            Log("User created: " + user.ToString());

            return user;
        }

        /// <summary>
        /// Accumulates a paged Graph response. Each page's data entries are appended to loadedData,
        /// which is created on the first call and passed through every recursion, and a paging.next
        /// URL, when present, is fetched and fed back in. Example: a first page of 25 friends with
        /// a next link and a second page of 10 without one end with callback(true) and 35 entries.
        /// An error or an undecodable page reports false with null and drops what was gathered.
        /// </summary>
        private static void LoadNextPages(FBResult result, Action<bool, ArrayList> callback, ArrayList loadedData = null)
        {
            if (string.IsNullOrEmpty(result.Error))
            {
                Log("Loaded data:\n" + result.Text);
                var returnData = (Hashtable) JSON.JsonDecode(result.Text);

                if (returnData == null)
                {
                    callback(false, null);
                    return;
                }

                if (loadedData == null)
                {
                    loadedData = new ArrayList();
                }

                if (returnData.ContainsKey("data"))
                {
                    var receivedData = (ICollection) returnData["data"];
                    loadedData.AddRange(receivedData);
                }

                if (returnData.ContainsKey("paging"))
                {
                    var paging = (Hashtable) returnData["paging"];

                    if (paging.ContainsKey("next"))
                    {
                        var url = paging["next"].ToString();
                        // The next link is used as a complete URL and fetched with WWW in a
                        // coroutine; its result re-enters this method along with the data gathered
                        // so far.
                        Coroutines.Run(LoadFacebookPage(url, delegate(FBResult nextResult)
                        {
                            LoadNextPages(nextResult, callback, loadedData);
                        }));
                    }
                    else
                    {
                        callback(true, loadedData);
                    }
                }
                else
                {
                    callback(true, loadedData);
                }
            }
            else
            {
                Log("Error while loading paged content from Facebook: " + result.Error, true);
                callback(false, null);
            }
        }

        /// <summary>
        /// Yields until the download finishes, then wraps it in an FBResult. The WWW is disposed
        /// right after the callback returns, so the callback must read the result before returning,
        /// as LoadNextPages does.
        /// </summary>
        private static IEnumerator LoadFacebookPage(string url, Action<FBResult> callback)
        {
            var www = new WWW(url);
            yield return www;
            callback(new FBResult(www));
            www.Dispose();
        }


        /// <summary>
        /// authenticating is already false when OnUserAuthenticationFailed fires, and Logout runs
        /// after that, clearing both the FB and game sessions.
        /// </summary>
        private static void OnAuthenticationError(string error)
        {
            authenticating = false;
            Log(error, true); 
            if (OnUserAuthenticationFailed != null) { OnUserAuthenticationFailed(); }
            Logout();
        }
        
        /// <summary>
        /// Prefixes messages with [Social] and, in the editor, wraps them in a red or yellow color
        /// tag; only messages flagged as errors are written, through Debug.LogError.
        /// </summary>
        private static void Log(string message, bool isError = false)
        {
            const string formatTag = "Social";
            message = string.Format("[{0}] {1}", formatTag, message);
            if (Application.isEditor)
            {
                var color = isError ? "red" : "yellow";
                message = string.Format("<color={0}>{1}</color>", color, message);
            }
		
            if (isError) { Debug.LogError(message); }
        }
	}
}
