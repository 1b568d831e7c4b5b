/*
 * Wraps the Facebook Unity SDK in a singleton that keeps a persisted FacebookDb of login flags,
 * the player's profile, friends and pending app requests. Init loads that model before starting
 * the SDK, and a live session then triggers a Graph fetch of profile and friends that is merged
 * into the model. A coroutine then saves profile pictures to disk, and GetSpriteOfUserPicture
 * turns them into cached sprites. Logins, scores, stories, invites, gift sending and ask-for
 * requests each pair a public entry point with a private callback that checks results through
 * IsFBResultGetError and reports to an optional delegate. Answered requests are marked, deleted on
 * the server, then purged on the next refresh.
 */
using Facebook.Unity;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System;
using System.Reflection;
using System.IO;
using System.Xml.Serialization;
using UnityEngine;

public class OGFacebook : Singleton<OGFacebook> , IOGFacebook
{
    /// <summary>
    /// Written into m_db.dbSchemaVersion on every LoadDb, so the stored model carries this value
    /// after Init.
    /// </summary>
    private const int LatestOGFacebookDbSchemaVersion = 1;
    /// <summary>
    /// Folder under Application.persistentDataPath where downloaded profile pictures are saved as
    /// &lt;facebook id&gt;.jpg; DownloadUserPicturesIfNeeded creates it on demand and
    /// GetSpriteOfUserPicture reads from it.
    /// </summary>
    static readonly string FacebookFolderPath = Application.persistentDataPath + "/Facebook";
 
    /// <summary>
    /// Friend filter for the request dialogs: AppNonUser becomes the app_non_users filter, AppUser
    /// becomes app_users, and All sends no filter at all (null), so the selector is not narrowed.
    /// </summary>
    public enum FacebookFriendSeleter
    {
        AppNonUser  , 
        AppUser     , 
        All         ,
    }
    /// <summary>
    /// Callback signature for the login and logout delegates; it carries no result, so listeners
    /// read IsAppLoggedIn and the permission properties afterwards.
    /// </summary>
    public delegate void Delegate();
    /// <summary>
    /// Callback signature for request-style operations; isSuccess is false on a local precondition
    /// failure, an SDK or Graph error, or a cancelled dialog.
    /// </summary>
    public delegate void OnSuccessDelegate(bool isSuccess);
    /// <summary>
    /// Raised once per picture that finishes downloading, with the Facebook id whose sprite should
    /// be fetched again.
    /// </summary>
    public delegate void OnUserPictureUpdate(string userId);
    /// <summary>
    /// Receives the object ids of the gift requests that ReceiveGiftRequest accepted; the list is
    /// empty when none matched.
    /// </summary>
    public delegate void OnReceiveGiftCompleteDelegate(List<string> objectId);

    /// <summary>
    /// Persisted model obtained in LoadDb; nearly every method dereferences it, so Init must run
    /// before any other call.
    /// </summary>
    private FacebookDb m_db;
    private bool m_logEnabled;
    /// <summary>
    /// Set when a login dialog is opened and cleared by either login callback; isLoging uses it
    /// together with lastLoginTime to refuse overlapping logins.
    /// </summary>
    private bool loginFlag;
    /// <summary>
    /// Value of OG.Stats.AppTimeInSeconds when the current login attempt was started.
    /// </summary>
    private int lastLoginTime;

    /// <summary>
    /// Also passed to FB.Init, so it must be set before Init for the SDK's own logging to follow
    /// it.
    /// </summary>
    public bool LogEnabled
    {
        get { return m_logEnabled; }
        set { m_logEnabled = value; }
    }

    /// <summary>
    /// Persisted flag raised by the permission checks and lowered by DbReset; reads false while
    /// OGKey.EnableTech is off, whatever the stored value.
    /// </summary>
    public bool IsAppLoggedIn
    {
        get
        {
            if ( !OGKey.EnableTech )
                return false ; 
            return m_db.isAppLoggedIn; 
        }
    }

    /// <summary>
    /// True once the granted permissions contained public_profile.
    /// </summary>
    public bool IsGetReadPermission
    {
        get
        {
            if ( !OGKey.EnableTech )
                return false ; 
            return m_db.isGetReadPermission; 
        }
    }
    /// <summary>
    /// True once the granted permissions contained publish_actions; ScorePostMe, ScoreDeleteMe and
    /// SendAndShareCustomStory refuse to run without it.
    /// </summary>
    public bool IsGetPublishPermission
    {
        get
        {
            if ( !OGKey.EnableTech )
                return false ; 
            return m_db.isGetPublishPermission;
        }
    }
    /// <summary>
    /// Returns the same FacebookDb instance this class mutates, so changes made through it are
    /// written out by the next SaveModelToDisk call.
    /// </summary>
    public FacebookDb Db { 
        get { return m_db; } 
    }

    // member: OGFacebookDelegate
    public Delegate onReadPermissionLoginCompleteDelegate { set ; get; }
    /// <summary>
    /// These callbacks are all optional: every place that invokes one checks it for null first.
    /// </summary>
    public Delegate onPublishPermissionLoginCompleteDelegate { set; get; }
    public Delegate onLogoutCompleteDelegate { set; get; }
    public OnSuccessDelegate onScorePostMeCompleteDelegate { set; get; }
    public OnSuccessDelegate onScoreGetMeAndFriendsCompleteDelegate { set; get; }
    public OnSuccessDelegate onScoreDeleteMeCompleteDelegate { set ; get ; }
    public OnSuccessDelegate onSendInviteRequestCompleteDelegate { set; get; }
    public OnSuccessDelegate OnSendAndShareCustomStoryCompleteDelegate { set; get; }
    public OnSuccessDelegate onRefreshGiftRequestsCompleteDelegate { set; get; }
    public OnReceiveGiftCompleteDelegate onReceiveGiftCompleteDelegate { set; get; }
    public OnSuccessDelegate onSendGiftRequestCompleteDelegate { set; get; }
    public OnSuccessDelegate onSendAskforRequestCompleteDelegate { set; get; }
    public OnSuccessDelegate onReplyAskforRequestCompleteDelegate { set; get; }
    public OnUserPictureUpdate onUserPictureUpdate { set; get ; }

    /// <summary>
    /// Sprite cache keyed by Facebook id, held only in memory; filled by GetSpriteOfUserPicture and
    /// emptied per user when a new picture file is written, so the next lookup rebuilds the sprite
    /// from the new file.
    /// </summary>
    private Dictionary<string, Sprite> m_userPictureCache = new Dictionary<string, Sprite>();


    /// <summary>
    /// Loads the model first so m_db exists before OnInitComplete runs, then starts the SDK with
    /// m_logEnabled for its logging and OnInitComplete as the completion callback.
    /// </summary>
    public void Init()
    {
        LoadDb() ; 
        FB.Init(OGKeyTech.FacebookAppID,true,m_logEnabled,true,false,true,null,null,OnInitComplete);
    }

    /// <summary>
    /// Fetches the FacebookDb model, stamps the current schema version, sets isVirginDb false,
    /// replaces null lists with empty ones, and writes the model back at once.
    /// </summary>
    private void LoadDb()
    {
        m_db = OG.Datastore.GetModel<FacebookDb>() ;
        m_db.dbSchemaVersion = LatestOGFacebookDbSchemaVersion ; 
        m_db.isVirginDb      = false                           ;

        // From here on friends and appRequests are non-null for the rest of the class; DbReset
        // keeps that rule by assigning empty lists rather than null.
        if ( m_db.friends == null )
            m_db.friends = new List<FacebookUser>() ;

        if ( m_db.appRequests == null )
            m_db.appRequests = new List<FacebookAppRequest>() ; 

        // Saved at once so the schema stamp and list defaults are stored even if no later step
        // saves.
        Singleton<OGDatastore>.Instance.SaveModelToDisk<FacebookDb>() ; 
    }

    /// <summary>
    /// Runs once the SDK is initialised. A live SDK session only refreshes the profile when the
    /// configured gap has elapsed; without one, DbReset clears the persisted login flags and
    /// profile data so the stored state cannot report a session the SDK no longer has.
    /// </summary>
    private void OnInitComplete()
    {
        if (LogEnabled)
            Debug.LogFormat("[OGFacebook].OnInitComplete: IsAppLoggedIn=[ {0} ], FB.IsLoggedIn=[ {1} ],AccessToken.CurrentAccessToken.TokenString=[ {2} ], AccessToken.CurrentAccessToken.ExpirationTime=[ {3} ]",
                IsAppLoggedIn,
                FB.IsLoggedIn,
                (AccessToken.CurrentAccessToken != null) ? AccessToken.CurrentAccessToken.TokenString : string.Empty,
                (AccessToken.CurrentAccessToken != null) ? AccessToken.CurrentAccessToken.ExpirationTime.ToString() : string.Empty);
        if ( FB.IsLoggedIn )
        {
            UpdateMeIfNeeded() ; 
        }
        else
        {
            DbReset() ; 
        }
    }

    /// <summary>
    /// Ignores the time gap; used right after a successful login so the new account's profile and
    /// friends load at once.
    /// </summary>
    private void UpdateMeImmediately()
    {
        RequestMe() ; 

    }
    // Fetch Latest Profile of Me and My Friends
    private void UpdateMeIfNeeded()
    {
        // Update only if we have passed a specified time gap since we last update
        // Avoid too frequent FB API call
        if ( DateTime.Now >= m_db.lastRequestMeDt.AddHours(OG.Remote.Config.OGFacebookRequestMeGapInHours) )
            RequestMe() ; 
    }

    /// <summary>
    /// Reports whether a login is already in progress. With no flag set it returns false and the
    /// caller proceeds. With the flag set, if OG.Stats.AppTimeInSeconds has moved more than 1 past
    /// lastLoginTime, the session is reset through DbReset, the SDK is initialised again without a
    /// completion callback and the flag is cleared. In both flagged cases it returns true, so the
    /// caller opens no dialog on that call.
    /// </summary>
    private bool isLoging()
    {
        if ( !loginFlag )
            return false ; 

        if ( OG.Stats.AppTimeInSeconds - lastLoginTime > 1 )
        {
            DbReset() ; 
            FB.Init(OGKeyTech.FacebookAppID,true,m_logEnabled,true,false,true,null,null,null);
            loginFlag = false ; 
            return true ; 
        }
        return true ; 
    }

    /// <summary>
    /// Opens the read-permission login dialog. The call is dropped while isLoging reports a pending
    /// login; otherwise the flag and start time are recorded before the SDK call so a repeated tap
    /// is caught.
    /// </summary>
    public void ReadPermissionLogin()
    {
        if ( !OGKey.EnableTech)
            return ; 
        if (LogEnabled)
            Debug.Log("[OGFacebook].ReadPermissionLogin OnCalled");

        if (isLoging())
        {
            return;
        }
        loginFlag = true;
        lastLoginTime = OG.Stats.AppTimeInSeconds;
        
        // public_profile is the permission CheckReadPermission looks for to treat the login as
        // successful; the other two are requested alongside it.
        List<string> readPermissions = new List<string>() ; 
        readPermissions.Add("public_profile") ; 
        readPermissions.Add("user_friends") ; 
        readPermissions.Add("user_games_activity") ; 

        FB.LogInWithReadPermissions(readPermissions,OnReadPermissionLoginComplete);
    }
    /// <summary>
    /// Clears the pending-login flag first so the next attempt is allowed whatever the outcome. On
    /// an error, or when the SDK does not report a session, the delegate is invoked directly and
    /// the model is left untouched; on success CheckReadPermission updates the flags, invokes the
    /// delegate and saves, and only then is the profile fetched.
    /// </summary>
    private void OnReadPermissionLoginComplete( IResult result )
    {
        if (LogEnabled)
            Debug.Log("[OGFacebook].OnReadPermissionLoginComplete: OnCalled");

        loginFlag = false;
        if ( IsFBResultGetError(result,string.Format("[{0}].{1}",GetType().Name,MethodInfo.GetCurrentMethod().Name)) )
        {
            if ( onReadPermissionLoginCompleteDelegate != null )
                onReadPermissionLoginCompleteDelegate() ; 
            return ; 
        }

        if ( !FB.IsLoggedIn )
        {
            if ( LogEnabled )
                Debug.Log("[OGFacebook].OnReadPermissionLoginComplete: login Failed "
                        + "result.Text = " + result.RawResult);

            if ( onReadPermissionLoginCompleteDelegate != null )
                onReadPermissionLoginCompleteDelegate() ; 
            return ; 
        }


        if ( LogEnabled )
            Debug.Log("[OGFacebook].OnReadPermissionLoginComplete: login Successful "
                        + " result.Text = " + result.RawResult);

        // CheckReadPermission fires the read delegate itself, so it is not invoked again here; the
        // profile fetch follows without waiting for listeners.
        CheckReadPermission();
        UpdateMeImmediately();

    }


    /// <summary>
    /// Same flow as ReadPermissionLogin, but asks only for publish_actions and completes through
    /// OnPublishPermissionLoginComplete.
    /// </summary>
    public void PublishPermissionLogin()
    {
        if ( !OGKey.EnableTech)
            return ;

        if (LogEnabled)
            Debug.Log("[OGFacebook].PublishPermissionLogin OnCalled");

        if (isLoging())
        {
            return;
        }
        loginFlag = true;
        lastLoginTime = OG.Stats.AppTimeInSeconds;
        
        List<string> publishPermissions = new List<string>() ; 
        publishPermissions.Add("publish_actions") ; 

        FB.LogInWithPublishPermissions(publishPermissions,OnPublishPermissionLoginComplete);
    }
    /// <summary>
    /// Mirrors OnReadPermissionLoginComplete, ending in CheckPublishPermission so
    /// onPublishPermissionLoginCompleteDelegate is the one notified.
    /// </summary>
    private void OnPublishPermissionLoginComplete( IResult result )
    {
        if (LogEnabled)
            Debug.Log("[OGFacebook].OnPublishPermissionLoginComplete: OnCalled");

        loginFlag = false;
        if ( IsFBResultGetError(result,string.Format("[{0}].{1}",GetType().Name,MethodInfo.GetCurrentMethod().Name)) )
        {
            if ( onPublishPermissionLoginCompleteDelegate != null )
                onPublishPermissionLoginCompleteDelegate() ; 
            return ; 
        }

        if ( !FB.IsLoggedIn )
        {
            if ( LogEnabled )
                Debug.Log("[OGFacebook].OnPublishPermissionLoginComplete: login Failed "
                        + "result.Text = " + result.RawResult);

            if ( onPublishPermissionLoginCompleteDelegate != null )
                onPublishPermissionLoginCompleteDelegate() ; 
            return ; 
        }


        if ( LogEnabled )
            Debug.Log("[OGFacebook].OnPublishPermissionLoginComplete: login Successful "
                        + " result.Text = " + result.RawResult);
        CheckPublishPermission();
        UpdateMeImmediately();

    }
    /// <summary>
    /// Derives the persisted flags from the current access token's permissions: public_profile
    /// raises read permission, publish_actions raises publish permission, and either raises
    /// isAppLoggedIn. Flags are only raised here; DbReset is what lowers them. If the SDK is logged
    /// in without public_profile, DbReset logs out and clears the model. The read-login delegate
    /// then fires and the model is saved.
    /// </summary>
    private void CheckReadPermission()
    {

        if ( LogEnabled )
            Debug.Log("[OGFacebook].CheckReadPermission: Called");
        // Assumes a current access token exists; this runs only after the login callback saw
        // FB.IsLoggedIn.
        AccessToken accessToken = AccessToken.CurrentAccessToken;
        foreach (string perm in accessToken.Permissions)
        {
            if (perm == "public_profile")
            {
                if (LogEnabled)
                    Debug.Log("[OGFacebook].OnCheckReadPermissionComplete: read permission login Successful!");
                m_db.isGetReadPermission = true;
                m_db.isAppLoggedIn       = true;
            }
            if (perm == "publish_actions")
            {
                if (LogEnabled)           
                    Debug.Log("[OGFacebook].OnCheckReadPermissionComplete: publish permission login Successful!");
                m_db.isGetPublishPermission = true;
                m_db.isAppLoggedIn = true;
            }
        }

        // Missing publish permission only logs, since read access alone is a usable signed-in
        // state; missing read permission undoes the whole login.
        if ( FB.IsLoggedIn )
        {
            if (!IsGetReadPermission)
            {
                if (LogEnabled)
                    Debug.Log("[OGFacebook].OnCheckReadPermissionComplete: get read permission failed");
                DbReset();
            }
            if (!IsGetPublishPermission)
            {
                if (LogEnabled)
                    Debug.Log("[OGFacebook].OnCheckReadPermissionComplete: get publish permission failed");
            }
        }

        // Fired after the flags are updated, so listeners can read IsAppLoggedIn and
        // IsGetReadPermission directly.
        if ( onReadPermissionLoginCompleteDelegate != null )  
            onReadPermissionLoginCompleteDelegate() ;

        Singleton<OGDatastore>.Instance.SaveModelToDisk<FacebookDb>() ; 
    }

    /// <summary>
    /// Same permission scan as CheckReadPermission, differing only in log labels and in notifying
    /// onPublishPermissionLoginCompleteDelegate.
    /// </summary>
    private void CheckPublishPermission()
    {
        if (LogEnabled)
            Debug.Log("[OGFacebook].CheckPublishPermission: Called");

        AccessToken accessToken = AccessToken.CurrentAccessToken;
        foreach (string perm in accessToken.Permissions)
        {
            if (perm == "public_profile")
            {
                if (LogEnabled)
                    Debug.Log("[OGFacebook].CheckPublishPermission: read permission login Successful!");
                m_db.isGetReadPermission = true;
                m_db.isAppLoggedIn = true;
            }
            if (perm == "publish_actions")
            {
                if (LogEnabled)
                    Debug.Log("[OGFacebook].CheckPublishPermission: publish permission login Successful!");
                m_db.isGetPublishPermission = true;
                m_db.isAppLoggedIn = true;
            }
        }

        if ( FB.IsLoggedIn )
        {
            if (!IsGetReadPermission)
            {
                if (LogEnabled)
                    Debug.Log("[OGFacebook].CheckPublishPermission: get read permission failed");
                DbReset();
            }
            if (!IsGetPublishPermission)
            {
                if (LogEnabled)
                    Debug.Log("[OGFacebook].CheckPublishPermission: get publish permission failed");
            }
        }

        if ( onPublishPermissionLoginCompleteDelegate != null )  
            onPublishPermissionLoginCompleteDelegate() ; 

        Singleton<OGDatastore>.Instance.SaveModelToDisk<FacebookDb>() ; 
    }
    /// <summary>
    /// Clears the session and model through DbReset, then notifies the logout delegate; no SDK
    /// callback is awaited.
    /// </summary>
    public void Logout()
    {
        if ( ! OGKey.EnableTech )
            return ; 
        DbReset() ; 
        if ( onLogoutCompleteDelegate != null )
            onLogoutCompleteDelegate() ; 
    }
    /// <summary>
    /// Logs out of the SDK, lowers every login and permission flag, replaces the profile, friends
    /// and app requests with empty values and saves.
    /// </summary>
    private void DbReset()
    {
        FB.LogOut();
        m_db.isAppLoggedIn = false;
        m_db.isGetPublishPermission = false;
        m_db.isGetReadPermission = false;


        m_db.me = new FacebookUser() ; 
        m_db.friends = new List<FacebookUser>() ; 
        m_db.appRequests = new List<FacebookAppRequest>() ; 

        Singleton<OGDatastore>.Instance.SaveModelToDisk<FacebookDb>() ; 
    }

    /// <summary>
    /// Fetches the signed-in user's profile and, in the same Graph call, up to
    /// OGFacebookNumOfFriendsRequest friends with the same fields. Example with a limit of 50:
    /// /me?fields=id,...,picture.width(200).height(200),friends.limit(50).fields(id,...). It checks
    /// neither OGKey.EnableTech nor the login state; failures surface in OnRequestMeComplete.
    /// </summary>
    public void RequestMe()
    {
        string fields = "id,name,first_name,last_name,age_range,birthday,gender,picture.width(200).height(200)";
        string query  = "/me?fields=" + fields
                      + ",friends.limit(" 
                      + OG.Remote.Config.OGFacebookNumOfFriendsRequest
                      + ").fields(" + fields + ")" ; 
        FB.API(query,HttpMethod.GET,OnRequestMeComplete);
    }

    /// <summary>
    /// Merges the /me response into the model. The profile is updated in place, created first if
    /// null; each friend is matched by id and updated, or appended when new, and friends absent
    /// from the response are kept. On an error nothing changes and lastRequestMeDt is not moved, so
    /// the next UpdateMeIfNeeded can retry.
    /// </summary>
    private void OnRequestMeComplete( IResult result )
    {
        if ( LogEnabled )
            Debug.Log(string.Format("[{0}].{1}: called",GetType().Name,MethodInfo.GetCurrentMethod().Name));

        if ( IsFBResultGetError(result,string.Format("[{0}].{1}",GetType().Name,MethodInfo.GetCurrentMethod().Name)) )
            return ; 

        if ( LogEnabled )
            Debug.Log(string.Format("[{0}].{1}: result.Text = {2}",GetType().Name,MethodInfo.GetCurrentMethod().Name,result.RawResult));

        // Parsed only after IsFBResultGetError has ruled out an empty or error body.
        SimpleJSON.JSONNode resultNode = SimpleJSON.JSONNode.Parse(result.RawResult);

        if ( m_db.me == null )
            m_db.me = new FacebookUser() ; 
        
        UpdateFacebookUser(resultNode,m_db.me) ;

        SimpleJSON.JSONArray friendsDataNode = resultNode["friends"]["data"].AsArray ; 

        foreach ( SimpleJSON.JSONNode friendInfoNode in  friendsDataNode )
        {
            FacebookUser fbUser = null ; 
            string fbId = friendInfoNode["id"] ; 
            // The user's own entry is skipped so the profile is not added as a friend.
            if ( m_db.me.id == fbId ) // skip for me
                continue ; 

            // Find only runs on an existing list; a freshly created list leaves fbUser null, which
            // forces an append.
            if ( m_db.friends == null )
                m_db.friends = new List<FacebookUser>() ; 
            else
                fbUser = m_db.friends.Find( x => x.id == fbId  ) ; 

            if ( fbUser == null )
            {
                fbUser = new FacebookUser() ;
                m_db.friends.Add(fbUser);
            }
            UpdateFacebookUser(friendInfoNode,fbUser);
            if ( LogEnabled )
            Debug.Log("friend id = " + friendInfoNode["id"] );
        }
        // Started after the merge so the coroutine sees every updated pictureStatus; it carries on
        // across frames while this method stamps and saves.
        StartCoroutine(DownloadUserPicturesIfNeeded()) ; 
        // Stamped only on success, so a failed fetch does not push back the next refresh.
        m_db.lastRequestMeDt = DateTime.Now ; 
        Singleton<OGDatastore>.Instance.SaveModelToDisk<FacebookDb>() ; 
    }
    
    /// <summary>
    /// Copies identity fields from a Graph user node onto fbUser. A picture URL different from the
    /// stored one resets pictureStatus to New so DownloadUserPicturesIfNeeded fetches it; an
    /// unchanged URL keeps the status, so an Available picture is not downloaded again. Width and
    /// silhouette are overwritten every time.
    /// </summary>
    private void UpdateFacebookUser(SimpleJSON.JSONNode jnode, FacebookUser fbUser)
    {
        fbUser.id        = jnode["id"]  ; 
        fbUser.gender    = jnode["gender"] ; 
        fbUser.name      = jnode["name"] ; 
        fbUser.firstName = jnode["first_name"] ; 
        fbUser.lastName  = jnode["last_name"] ; 
        
        SimpleJSON.JSONNode dataNode = jnode["picture"]["data"] ; 
        string pictureUrl = dataNode["url"] ; 
        if ( pictureUrl != fbUser.pictureUrl )
        {
            fbUser.pictureUrl = pictureUrl ; 
            fbUser.pictureStatus = PictureStatus.New ; 
        }
        fbUser.pictureWidthInPixel  = dataNode["width"].AsInt ; 
        fbUser.pictureIsSilhouette  = dataNode["is_silhouette"].AsBool ;  
    }

    /// <summary>
    /// Coroutine that walks the profile followed by every friend and downloads, one at a time, each
    /// picture whose status is New. Status moves from New to Downloading to Available on success,
    /// or back to New on a network error or exception so a later run retries. Users with an empty
    /// URL are skipped with a warning.
    /// </summary>
    private IEnumerator DownloadUserPicturesIfNeeded()
    {
        // Ends immediately when the model or friend list is missing, before the folder is touched.
        if ( m_db == null || m_db.friends == null )
        {
            if ( m_logEnabled )
            {
                Debug.Log("[OGFacebook] Friends data not loaded yet.\nSkip Download Picture routine.");
            }
            yield break ; 
        }
        
        
        if ( !Directory.Exists(FacebookFolderPath) )
        {
            Directory.CreateDirectory(FacebookFolderPath) ; 
        }
        int downloadCount = 0 ; 
        // A new list holds the users, so a RequestMe merge that adds friends while this coroutine
        // is suspended does not disturb the enumeration.
        List<FacebookUser> fbUsers = new List<FacebookUser>() ; 
        fbUsers.Add(m_db.me) ; 
        fbUsers.AddRange(m_db.friends) ;
        foreach ( var fbUser in fbUsers )
        {
            string imageUrl = fbUser.pictureUrl;
            if ( string.IsNullOrEmpty(imageUrl) )
            {
                Debug.LogWarningFormat("[OGFacebook] :: DownloadAdImagesIfNeeded() - imageUrl of [ {0} ] is empty in config.\nVerify OGServer cross sell config." , fbUser.id);
                continue ; 
            }
            // Users in Downloading or Available are passed over.
            if ( fbUser.pictureStatus == PictureStatus.New )
            {
                if ( m_logEnabled )
                    Debug.Log("[OGFacebook] :: DownloadAdImagesIfNeeded () :: Downloading [ " + imageUrl + " ]...");

                // Debug switch: waits ten one-second steps before each download to imitate a slow
                // connection.
                if (OGKeyTech.SimulateWeakInternet)
                {
                    int maxCount = 10;

                    for (int i = 0; i < maxCount; ++i)
                    {
                        Debug.Log("Simulating Delay of [" + (i + 1) + "/" + maxCount.ToString() + "]s ...");
                        yield return new WaitForSeconds(1.0f);

                    }
                }
	            // The request is disposed when the using block exits, including through the
	            // continue taken on error.
	            using ( WWW www = new WWW(imageUrl) )
	            {
                    // Marked Downloading while the request is in flight, so another run of this
                    // coroutine started meanwhile skips this user.
                    fbUser.pictureStatus = PictureStatus.Downloading   ; 
	                yield return www ;
	                try
	                {
	                    // WWW reports a failed request through a non-empty error string, which is
	                    // handled here without throwing.
	                    if ( !string.IsNullOrEmpty(www.error) )
	                    {
                            if ( m_logEnabled )
                                Debug.LogWarning("[OGFacebook] :: DownloadAdImagesIfNeeded() - www.error = " + www.error)  ;
                            fbUser.pictureStatus = PictureStatus.New ; 
		                    continue ; 
	                    }
	
	                    // The file name is the Facebook id, so a new picture for the same user
	                    // replaces the previous file.
	                    var filename = fbUser.id + ".jpg";
	                    string filepath = Path.Combine(FacebookFolderPath, filename);
	                    File.WriteAllBytes(filepath,www.bytes) ;
                        fbUser.pictureFilename = filename  ;
                        fbUser.pictureStatus   = PictureStatus.Available ; 
                        // Drops any cached sprite so the next GetSpriteOfUserPicture reloads from
                        // the new file.
                        m_userPictureCache.Remove(fbUser.id) ; 

                        // Counts successful downloads only, for the completion log.
                        downloadCount++  ; 
                        if ( onUserPictureUpdate != null )
                            onUserPictureUpdate(fbUser.id) ; 
                        if ( m_logEnabled )
                            Debug.Log("[OGFacebook] Image [ " + filename + " ] downloaded successfully. File size = " + Mathf.RoundToInt(www.bytesDownloaded/1024f) + " kb");
	                }
	                catch (Exception ex)
	                {
                        Debug.LogError("[OGFacebook] Exception caught: " + ex.ToString());
                        fbUser.pictureStatus = PictureStatus.New ; 
	                }
	            }
            }
        }

        if ( m_logEnabled )
        {
            Debug.Log("[OGFacebook] :: Download Images rountine completed! Downloaded [ " + downloadCount+ " ] images.\n");
        }
        yield return null ; 
    }

    /// <summary>
    /// Returns a sprite for the profile or a friend, or null when OGKey.EnableTech is off, the id
    /// is unknown, the picture is not Available or loading fails. m_db.me must be non-null, since
    /// its id is read before the friend search. The first successful call per id decodes the file
    /// and caches the sprite; later calls return the cached one until a new download evicts it.
    /// </summary>
    public Sprite GetSpriteOfUserPicture(string facebookId)
    {
        if ( !OGKey.EnableTech )
            return null ; 
        Sprite sprite = null ; 
        FacebookUser fbUser = null ;
        // The profile is checked first; otherwise the friend list is searched by id.
        if ( m_db.me.id == facebookId )
        {
            fbUser = m_db.me ; 
        }
        else
        {
            fbUser = m_db.friends.Find( x => x.id == facebookId ) ; 
        } 

        if ( fbUser == null )
        {
            Debug.LogErrorFormat("[OGFacebook] GetSpriteOfUserPicture: facebookId [ {0} ] not found. Return Null." , facebookId);
            return null ;  
        }

        // New and Downloading statuses return null without touching disk; the caller can ask again
        // after onUserPictureUpdate fires for this id.
        if ( fbUser.pictureStatus != PictureStatus.Available )
            return null ; 

        string filepath = null;

        if ( fbUser.pictureFilename != null )
        {
            filepath = Path.Combine(FacebookFolderPath,fbUser.pictureFilename) ; 
        }
        // A status of Available with no file on disk is repaired by resetting to New, so the next
        // download pass fetches the picture again.
        if ( filepath == null  || !File.Exists(filepath) )
        {
            fbUser.pictureStatus = PictureStatus.New ; 
            Debug.LogErrorFormat("[OGFacebook] GetSpriteOfUserPicture: facebookId [ {0} ] found but image file [ {1} ] not found although status == available. Return Null." , facebookId,filepath);
            return null ; 
        }

        if (!m_userPictureCache.TryGetValue(facebookId, out sprite))
        {
	        try
	        {
	            byte[] imgByte     = File.ReadAllBytes(filepath) ;
	            // The 2x2 size is only a starting size; LoadImage resizes the texture to the
	            // decoded image. The sprite spans the whole texture with a centred pivot.
	            var    myTexture2d = new Texture2D(2,2,TextureFormat.RGB24,false);
	            myTexture2d.LoadImage(imgByte);
                sprite = Sprite.Create(myTexture2d, new Rect(0,0,myTexture2d.width, myTexture2d.height), new Vector2(0.5f, 0.5f));

                // add to cache
                m_userPictureCache.Add(facebookId,sprite) ; 
	        }
	        catch (Exception ex)
	        {
                // On a read or decode failure nothing is cached and null is returned, so the next
                // call tries again.
                Debug.LogError("[OGFacebook] Error during loading of texture [ " + fbUser.pictureFilename+ " ] : " + ex);
            }
        }

        if ( sprite != null )
            if ( m_logEnabled )
                Debug.Log("[OGFacebook] ProcessCsAppForFullPageAd :: Image [ " + fbUser.pictureFilename + " ] texture loaded successfully!")  ;
        return sprite ; 
    }

    // Post your score then it will show up your friends' leaderboard .
    // Ref: https://developers.facebook.com/docs/games/services/leaderboards
    // Note:: It post score only for the user that logged in. You cannot specify which user too.
    //        The FB user must have finish ObGameObject.read_permissions() and ObGameObject.publish_permissions()
    //        Score must be greater than 0
    //        FB Level must be greater than 5 !! 
    //        FB App must release to production environment i.e. "Live" status.
    public void ScorePostMe(int score)
    {
        // Preconditions are checked in order: SDK login, then publish permission, then a positive
        // score. The first two report false through the delegate; a score of zero or below only
        // logs an error and returns without invoking it.
        if ( ! OGKey.EnableTech )
            return ;

        if ( !FB.IsLoggedIn )
        {
            if ( LogEnabled )
                Debug.Log("[OGFacebook].ScorePostMe: post score failed, user not login yet");
            
            if ( onScorePostMeCompleteDelegate != null )
                onScorePostMeCompleteDelegate(false) ; 
            
            return ; 
        }
        if ( !IsGetPublishPermission )
        {
            if ( LogEnabled )
                Debug.Log("[OGFacebook].ScorePostMe: post score failed, user not publish login yet");
            if ( onScorePostMeCompleteDelegate != null )
                onScorePostMeCompleteDelegate(false) ; 
            return ; 
        }
        if ( score <= 0 )
        {
            Debug.LogError("[OGFacebook].ScorePostMe: post score failed, score must greater than 0");
            return ; 
        }

        // The score travels as a query parameter, e.g. a score of 250 posts to
        // me/scores?score=250.
        FB.API( "me/scores?score="  + score.ToString()
              , HttpMethod.POST
              , OnScorePostMeComplete
              );
    }
    /// <summary>
    /// Success requires an error-free result whose JSON success entry reads as true; every path
    /// ends by notifying the delegate.
    /// </summary>
    private void OnScorePostMeComplete( IResult result )
    {
        bool isSuccess = false ; 

        if ( LogEnabled )
            Debug.Log("[OGFacebook].OnScorePostMeComplete: called");

        if ( IsFBResultGetError(result,string.Format("[{0}].{1}",GetType().Name,MethodInfo.GetCurrentMethod().Name)) )
        {
            if ( onScorePostMeCompleteDelegate != null )
                onScorePostMeCompleteDelegate(isSuccess) ; 
            return ; 
        }
        if ( LogEnabled )
            Debug.Log("[OGFacebook].OnScorePostMeComplete: result.Text=" + result.RawResult);

        SimpleJSON.JSONNode jResult = SimpleJSON.JSONNode.Parse(result.RawResult);
        if ( jResult["success"].AsBool )
        {
            isSuccess = true ; 
        }

        if ( onScorePostMeCompleteDelegate != null )
            onScorePostMeCompleteDelegate(isSuccess) ; 
    }

    // Post your score then it will show up your friends' leaderboard .
    // Ref: https://developers.facebook.com/docs/games/services/leaderboards
    // Result = string.Format("{0}-{1}", friendFacebookID, score.ToString()) ; 
    // Note:: It get score of all users having the same FB appId and in  friends list 
    //        In order to get score from FB, OGGameObject.public_profile() and OGGameObject.user_friends() is required
    public void ScoreGetMeAndFriends()
    {
        // Only the SDK login is checked here, not the permission flags.
        if ( ! OGKey.EnableTech ) 
            return ; 
        if ( !FB.IsLoggedIn )
        {
            if ( LogEnabled )
                Debug.Log("[OGFacebook].ScoreGetMeAndFriends: get score failed, user not login yet");
            if ( onScoreGetMeAndFriendsCompleteDelegate != null )
                onScoreGetMeAndFriendsCompleteDelegate(false)  ;
            return ; 
        }
        // Reads the scores list for the app id; the callback expects a data array whose entries
        // carry user.id and score.
        FB.API(   OGKeyTech.FacebookAppID + "/scores?fields=score"
              , HttpMethod.GET
              , OnScoreGetMeAndFriendsComplete
              );
    }
    /// <summary>
    /// Copies scores onto the profile or the matching friend. Users not yet in the model are
    /// skipped, so RequestMe must have loaded a friend for that friend's score to be kept. The
    /// model is not saved here. Success is true for any error-free response, including an empty
    /// data array.
    /// </summary>
    private void OnScoreGetMeAndFriendsComplete( IResult result )
    {
        bool isSuccess = false ; 
        if ( LogEnabled )
            Debug.Log("[OGFacebook].OnScoreGetMeAndFriendsComplete: called");

        if ( IsFBResultGetError(result,string.Format("[{0}].{1}",GetType().Name,MethodInfo.GetCurrentMethod().Name)) )
        {
            if ( onScoreGetMeAndFriendsCompleteDelegate != null )
                onScoreGetMeAndFriendsCompleteDelegate(isSuccess)  ;
            return ; 
        }
        
        // Set before parsing: from here on the call counts as success even if no entry matches a
        // known user.
        isSuccess = true ; 
        if ( LogEnabled )
            Debug.Log("[OGFacebook].OnScoreGetMeAndFriendsComplete: result.Text=" + result.RawResult);

        SimpleJSON.JSONNode jResult = SimpleJSON.JSONNode.Parse(result.RawResult);
        if ( jResult["data"].AsArray.Count == 0 )
        {
            if ( LogEnabled )
                Debug.Log("[OGFacebook].OnScoreGetMeAndFriendsComplete: Have no score data");
        }
        else
        {
            SimpleJSON.JSONArray jnarray = jResult["data"].AsArray;
            foreach( SimpleJSON.JSONNode node in jnarray )
            {
                FacebookUser fbUser = null ;
                string fbId = node["user"]["id"] ; 
                // The profile is matched first, then the friend list when one exists.
                if ( m_db.me.id == fbId )
                {
                    fbUser = m_db.me;
                }
                else if ( m_db.friends != null )
                {
                    fbUser = m_db.friends.Find( x => x.id == fbId  ) ; 
                }

                if ( fbUser == null )
                {
                    if ( LogEnabled )
                        Debug.LogWarning("[OGFacebook].OnScoreGetMeAndFriendsComplete: do not have data of " + fbId + " yet, skip to save score of this user");
                    continue ; 
                }
                fbUser.score = node["score"].AsInt ; 
            }
        }

        if ( onScoreGetMeAndFriendsCompleteDelegate != null )
            onScoreGetMeAndFriendsCompleteDelegate(isSuccess)  ;
    }

    // Remove score of your from FB's database.
    // Ref: https://developers.facebook.com/docs/games/services/leaderboards
    public void ScoreDeleteMe()
    {
        // Same login and publish-permission checks as ScorePostMe, reported through
        // onScoreDeleteMeCompleteDelegate.
        if ( ! OGKey.EnableTech ) 
            return ; 
        if ( !FB.IsLoggedIn )
        {
            if ( LogEnabled )
                Debug.Log("[OGFacebook].ScoreDeleteMe: delete score failed, user not login yet");

            if ( onScoreDeleteMeCompleteDelegate != null )
                onScoreDeleteMeCompleteDelegate(false) ; 
            return ; 
        }
        if ( !IsGetPublishPermission )
        {
            if ( LogEnabled )
                Debug.Log("[OGFacebook].ScoreDeleteMe: delete score failed, user not publish login yet");

            if ( onScoreDeleteMeCompleteDelegate != null )
                onScoreDeleteMeCompleteDelegate(false) ; 
            return ; 
        }
        FB.API(   "me/scores?score"
              , HttpMethod.DELETE
              , OnScoreDeleteMeComplete
              );
    }
    /// <summary>
    /// Like OnScorePostMeComplete: true only when the response's success entry reads as true.
    /// </summary>
    private void OnScoreDeleteMeComplete( IResult result )
    {
        bool isSuccess = false ;

        if ( LogEnabled )
            Debug.Log("[OGFacebook].OnScoreDeleteMeComplete: called");

        if ( IsFBResultGetError(result,string.Format("[{0}].{1}",GetType().Name,MethodInfo.GetCurrentMethod().Name)) )
        {
            if ( onScoreDeleteMeCompleteDelegate != null )
                onScoreDeleteMeCompleteDelegate(isSuccess) ; 
            return ;
        }
        if ( LogEnabled )
            Debug.Log("[OGFacebook].OnScoreDeleteMeComplete:  result.Text=" + result.RawResult);


        SimpleJSON.JSONNode jResult = SimpleJSON.JSONNode.Parse(result.RawResult);
        if ( jResult["success"].AsBool )
        {
            isSuccess = true ; 
        }

        if ( onScoreDeleteMeCompleteDelegate != null )
            onScoreDeleteMeCompleteDelegate(isSuccess) ; 
    }


    // Send and share your custom story to your friends.
    // Ref: https://developers.facebook.com/docs/games/services/openactions
    //      https://developers.facebook.com/docs/sharing/opengraph
    // Login Permission:
    //      this.PublishPermissionLogin
    //      or ObGameObject.publish_actions()
    public void SendAndShareCustomStory(string actionType , string objectType , string objectID , bool explicitlyShared )
    {
        // Requires both an SDK session and the stored publish permission; if either is missing,
        // false is reported at once.
        if ( ! OGKey.EnableTech ) 
            return ; 
        if ( LogEnabled )
            Debug.Log("[OGFacebook].SendAndShareStory: called");

        if ( !FB.IsLoggedIn || !IsGetPublishPermission)
        {
            if ( LogEnabled )
                Debug.Log("[OGFacebook].SendAndShareStory: post story failed, user not publish login yet");
            if ( OnSendAndShareCustomStoryCompleteDelegate != null )
                OnSendAndShareCustomStoryCompleteDelegate(false) ;  
            return ; 
        }

        // Example: actionType beat, objectType level, objectID 42 and explicitlyShared true give
        // me/<namespace>:beat?level=42&fb:explicitly_shared=True, since bool.ToString yields True
        // or False.
        FB.API(   "me/" + OGKeyTech.FacebookAppNamespace + ":" + actionType 
                     + "?" + objectType + "=" + objectID 
                     + "&fb:explicitly_shared=" + explicitlyShared.ToString()
                  , HttpMethod.POST
                  , OnSendAndShareCustomStoryComplete
                  );
    }

    /// <summary>
    /// Any error-free result counts as success; the body is not inspected.
    /// </summary>
    private void OnSendAndShareCustomStoryComplete( IResult result )
    {
        Debug.LogError(string.Format("[{0}].{1}: called",GetType().Name,MethodInfo.GetCurrentMethod().Name));
        if ( IsFBResultGetError(result,string.Format("[{0}].{1}",GetType().Name,MethodInfo.GetCurrentMethod().Name)) )
        {
            if ( OnSendAndShareCustomStoryCompleteDelegate != null )
                OnSendAndShareCustomStoryCompleteDelegate(false) ;  
            return ; 
        }


        if ( LogEnabled )
            Debug.Log(string.Format("[{0}].{1}: result.Text = {2}",GetType().Name,MethodInfo.GetCurrentMethod().Name,result.RawResult));

        if ( OnSendAndShareCustomStoryCompleteDelegate != null )
            OnSendAndShareCustomStoryCompleteDelegate(true) ;  
    }



    // Send invitation request to your friends. 
    // Ref: https://developers.facebook.com/docs/games/requests/android/v2.4.1#player-request 
    // Ref: https://developers.facebook.com/docs/games/requests/android/v2.4.1#friend-selector
    // maxRecipients and filter are using by Friend Selector Dialog
    // Login Permission: 
    //      this.PublishPermissionLogin
    //      or ObGameObject.publish_actions()
    // Scope management for invitation request: 
    //      https://developers.facebook.com/docs/games/requests/android/v2.4.1#scope-management-req
    public void SendInviteRequest(string message, string title , int? maxRecipients = null, FacebookFriendSeleter filter = FacebookFriendSeleter.All)
    {
        if ( ! OGKey.EnableTech ) 
            return ; 

        if ( LogEnabled )
            Debug.Log("[OGFacebook].SendInviteRequest: called");

        if ( !FB.IsLoggedIn )
        {
            if ( LogEnabled )
                Debug.Log("[OGFacebook].SendInviteRequest: FB not login, invite failed");
            if ( onSendInviteRequestCompleteDelegate != null )
                onSendInviteRequestCompleteDelegate(false);
            return ; 
        }

        // Translates the enum into the SDK's filters list; All leaves it empty, and an empty list
        // is passed as null.
        List<object> filters = new List<object>() ; 
        switch (filter)
        {
            case FacebookFriendSeleter.All:
                break ; 
            
            case FacebookFriendSeleter.AppNonUser:
                filters.Add("app_non_users") ; 
                break ; 

            case FacebookFriendSeleter.AppUser:
                filters.Add("app_users") ; 
                break ; 
        }

        // Sends the invite with no explicit recipients, leaving the choice to the friend selector;
        // the data value invite is what OnCleanInviteRequestComplete later matches when deleting
        // such requests.
        FB.AppRequest(message,
                      (IEnumerable<string>)null,
                      filters.Count > 0 ? filters : null,
                      null,
                      maxRecipients,
                      "invite",
                      title,
                      OnSendInviteRequestComplete);
    }
    /// <summary>
    /// Success is any error-free response whose cancelled entry does not read as true, so closing
    /// the dialog reports false.
    /// </summary>
    private void OnSendInviteRequestComplete( IResult result )
    {
        bool isSuccess = false ; 

        if ( LogEnabled )
            Debug.Log("[OGFacebook].OnSendInviteRequestComplete: called");

        if ( IsFBResultGetError(result,string.Format("[{0}].{1}",GetType().Name,MethodInfo.GetCurrentMethod().Name)) )
        {
            if ( onSendInviteRequestCompleteDelegate != null )
                onSendInviteRequestCompleteDelegate(isSuccess);
            return ;
        }
        if ( LogEnabled )
            Debug.Log("[OGFacebook].OnSendInviteRequestComplete:  result.Text=" + result.RawResult);

        SimpleJSON.JSONNode jResult = SimpleJSON.JSONNode.Parse(result.RawResult);
        if ( !jResult["cancelled"].AsBool )
        {
            isSuccess = true ; 
        }
        if ( onSendInviteRequestCompleteDelegate != null )
            onSendInviteRequestCompleteDelegate(isSuccess);
    }

    /// <summary>
    /// Lists the user's pending app requests so OnCleanInviteRequestComplete can delete the invites
    /// among them; runs at the end of each gift refresh.
    /// </summary>
    private void CleanInviteRequest()
    {
        if ( LogEnabled )
            Debug.Log("[OGFacebook].CleanInviteRequest: called");

        FB.API(   "me/apprequests"
              , HttpMethod.GET
              , OnCleanInviteRequestComplete
              );
    }

    /// <summary>
    /// Deletes every returned request whose data field equals invite. An error simply ends this
    /// step, since no delegate is tied to it.
    /// </summary>
    private void OnCleanInviteRequestComplete( IResult result )
    {
        if ( LogEnabled )
            Debug.Log("[OGFacebook].OnCleanInviteRequestComplete:  called");

        if ( IsFBResultGetError(result,string.Format("[{0}].{1}",GetType().Name,MethodInfo.GetCurrentMethod().Name)) )
        {
            return ; 
        }
        if ( LogEnabled )
            Debug.Log("[OGFacebook].OnCleanInviteRequestComplete:  result.Text=" + result.RawResult);

        SimpleJSON.JSONNode jResult = SimpleJSON.JSONNode.Parse(result.RawResult);
        if ( jResult["data"].AsArray.Count == 0 )
        {
            if ( LogEnabled )
                Debug.Log("[OGFacebook].OnCleanInviteRequestComplete: Have no request data");
        }
        else
        {
            SimpleJSON.JSONArray jnarray = jResult["data"].AsArray;
            foreach( SimpleJSON.JSONNode node in jnarray )
            {
                string actionTypeStr = node["data"] ; 
                if ( actionTypeStr == "invite" )
                {
                    DeleteRequest(node["id"])  ; 
                }
            }
        }
       
    } 

    
    #region Ask_For_Request_API
    // Send 'ask for request' into friend list
    public void SendAskforRequest(string message, string title , string objectId, string[] toUserId)
    {
        // Sends an ask-for request to the given users; an empty recipient array reports false
        // without opening a dialog.
        if ( ! OGKey.EnableTech ) 
            return ; 

        if ( LogEnabled )
            Debug.Log(string.Format("[{0}].{1}: called",GetType().Name,MethodInfo.GetCurrentMethod().Name));

        if ( !FB.IsLoggedIn )
        {
            if ( LogEnabled )
                Debug.Log(string.Format("[{0}].{1}: FB not login, failed",GetType().Name,MethodInfo.GetCurrentMethod().Name));
            if ( onSendAskforRequestCompleteDelegate != null )
                onSendAskforRequestCompleteDelegate(false);
            return ; 
        }

        // toUserId must not be null, since Count() throws on a null sequence.
        if ( toUserId.Count() == 0 )
        {
            if ( onSendAskforRequestCompleteDelegate != null )
                onSendAskforRequestCompleteDelegate(false) ;
            return ;     
        }

        // Sent with OGActionType.ASKFOR and data gift; the data value matches the filter
        // OnRefreshGiftRequestsComplete applies to incoming requests.
        FB.AppRequest(message,
                      OGActionType.ASKFOR,
                      objectId,
                      toUserId,
                      "gift",
                      title,
                      OnSendAskforRequestComplete);
    }
    
    /// <summary>
    /// Overload that lets the friend selector pick recipients, with the same filter mapping as
    /// SendInviteRequest.
    /// </summary>
    public void SendAskforRequest(string message, string title , string objectId, int? maxRecipients = null, FacebookFriendSeleter filter = FacebookFriendSeleter.All)
    {
        if ( ! OGKey.EnableTech ) 
            return ; 

        if ( LogEnabled )
            Debug.Log(string.Format("[{0}].{1}: called",GetType().Name,MethodInfo.GetCurrentMethod().Name));

        if ( !FB.IsLoggedIn )
        {
            if ( LogEnabled )
                Debug.Log(string.Format("[{0}].{1}: FB not login, failed",GetType().Name,MethodInfo.GetCurrentMethod().Name));
            if ( onSendAskforRequestCompleteDelegate != null )
                onSendAskforRequestCompleteDelegate(false);
            return ; 
        }

        List<object> filters = new List<object>() ; 
        switch (filter)
        {
            case FacebookFriendSeleter.All:
                break ; 
            
            case FacebookFriendSeleter.AppNonUser:
                filters.Add("app_non_users") ; 
                break ; 

            case FacebookFriendSeleter.AppUser:
                filters.Add("app_users") ; 
                break ; 
        }

        FB.AppRequest(message,
                      OGActionType.ASKFOR,
                      objectId,
                      filters.Count > 0 ? filters : null,
                      null,
                      maxRecipients,
                      "gift",
                      title,
                      OnSendAskforRequestComplete);
    }

    /// <summary>
    /// Same success rule as the other request dialogs: error-free and not cancelled.
    /// </summary>
    private void OnSendAskforRequestComplete( IResult result )
    {
        if ( LogEnabled )
            Debug.Log(string.Format("[{0}].{1}: called",GetType().Name,MethodInfo.GetCurrentMethod().Name));

        bool isSuccess = false ; 
        if ( IsFBResultGetError(result,string.Format("[{0}].{1}",GetType().Name,MethodInfo.GetCurrentMethod().Name)) )
        {
            if ( onSendAskforRequestCompleteDelegate != null )
                onSendAskforRequestCompleteDelegate(isSuccess);
            return ;
        }
        if ( LogEnabled )
            Debug.Log(string.Format("[{0}].{1}: result.Text = {2}",GetType().Name,MethodInfo.GetCurrentMethod().Name,result.RawResult));

        SimpleJSON.JSONNode jResult = SimpleJSON.JSONNode.Parse(result.RawResult);
        if ( !jResult["cancelled"].AsBool )
        {
            isSuccess = true ; 
        }
        if ( onSendAskforRequestCompleteDelegate != null )
            onSendAskforRequestCompleteDelegate(isSuccess);
    }
    #endregion

    #region Ask_For_Reply_API
   
    /// <summary>
    /// Lazily created list shared between ReplyAskforRequest, which fills it, and
    /// OnReplyAskforRequestComplete, which deletes its entries after a successful reply; a new
    /// reply started before the previous dialog returns replaces its contents.
    /// </summary>
    private List<FacebookAppRequest> apprequestsTemp
    {
        get 
        { 
            if ( _apprequestsTemp == null )
                _apprequestsTemp = new List<FacebookAppRequest>() ; 
            return _apprequestsTemp ; 
        }
    }
    private List<FacebookAppRequest> _apprequestsTemp ; 

    /// <summary>
    /// Answers ask-for requests by sending a gift back to each sender. Only ids matching a stored
    /// request with actionType askfor and no pending deletion are used; if none match, false is
    /// reported and no dialog opens. Example: ids A and B where only A is a pending askfor request
    /// send one gift to A's sender.
    /// </summary>
    public void ReplyAskforRequest(string message, string title , string objectId , string[] requestId )
    {
        if ( ! OGKey.EnableTech ) 
            return ; 

        if ( LogEnabled )
            Debug.Log(string.Format("[{0}].{1}: called",GetType().Name,MethodInfo.GetCurrentMethod().Name));

        if ( !FB.IsLoggedIn )
        {
            if ( LogEnabled )
                Debug.Log(string.Format("[{0}].{1}: FB not login, failed",GetType().Name,MethodInfo.GetCurrentMethod().Name));
            if ( onReplyAskforRequestCompleteDelegate != null )
                onReplyAskforRequestCompleteDelegate(false);
            return ; 
        }

        // Cleared first so that only this call's requests are deleted when the reply completes.
        apprequestsTemp.Clear() ; 
        foreach ( var id in requestId )
        {
            // The extra conditions exclude gift requests and requests already answered and
            // awaiting deletion.
            FacebookAppRequest appRequest = m_db.appRequests.Find(x => x.id == id && x.actionType == "askfor" && !x.isWaitForDelete ) ; 
            if ( appRequest != null )
                apprequestsTemp.Add( appRequest ) ; 
        }
        if ( apprequestsTemp.Count == 0 )
        {
            if ( LogEnabled )
                Debug.Log(string.Format("[{0}].{1}: No app requests to reply",GetType().Name,MethodInfo.GetCurrentMethod().Name));
            if ( onReplyAskforRequestCompleteDelegate != null )
                onReplyAskforRequestCompleteDelegate(false);
            return ; 
        }

        // One recipient per matched request, so two requests from the same friend list that friend
        // twice.
        List<string> toUserIds = new List<string>() ; 
        foreach ( var appReq in apprequestsTemp )
            toUserIds.Add(appReq.fromUserId) ; 

        FB.AppRequest(message,
                      OGActionType.SEND,
                      objectId,
                      toUserIds.ToArray(),
                      "gift",
                      title,
                      OnReplyAskforRequestComplete);
    }

    /// <summary>
    /// Collects every pending askfor request id and answers them all in one dialog through
    /// ReplyAskforRequest, which also performs the login check.
    /// </summary>
    public void ReplyAllAskforRequest(string message, string title , string objectId)
    {
        if ( ! OGKey.EnableTech ) 
            return ; 

        if ( LogEnabled )
            Debug.Log(string.Format("[{0}].{1}: called",GetType().Name,MethodInfo.GetCurrentMethod().Name));

        List<string> allAskforRequestIds = new List<string>() ; 
        foreach ( var appReq in m_db.appRequests )
        {
            if ( appReq.actionType == "askfor" && !appReq.isWaitForDelete)
                allAskforRequestIds.Add(appReq.id) ; 
        }
        ReplyAskforRequest(message,title,objectId,allAskforRequestIds.ToArray());
    }
    /// <summary>
    /// On a non-cancelled reply each answered request is marked and deleted on the server; a
    /// cancelled dialog leaves them pending for another reply.
    /// </summary>
    private void OnReplyAskforRequestComplete( IResult result )
    {
        bool isSuccess = false ; 

        if ( LogEnabled )
            Debug.Log(string.Format("[{0}].{1}: called",GetType().Name,MethodInfo.GetCurrentMethod().Name));

        if ( IsFBResultGetError(result,string.Format("[{0}].{1}",GetType().Name,MethodInfo.GetCurrentMethod().Name)) )
        {
            if ( onReplyAskforRequestCompleteDelegate != null )
                onReplyAskforRequestCompleteDelegate(isSuccess);
            return ;
        }
        if ( LogEnabled )
            Debug.Log(string.Format("[{0}].{1}: result.Text = {2}",GetType().Name,MethodInfo.GetCurrentMethod().Name,result.RawResult));

        SimpleJSON.JSONNode jResult = SimpleJSON.JSONNode.Parse(result.RawResult);
        if ( !jResult["cancelled"].AsBool )
        {
            isSuccess = true ;
            foreach ( var request in apprequestsTemp)
            {
                DeleteRequest(request.id) ; 
            }
            
        } 
        
        if ( onReplyAskforRequestCompleteDelegate != null )
            onReplyAskforRequestCompleteDelegate(isSuccess);
    }
    #endregion
    

    #region Send_Gift_Request_API

    // Send gift request to other friends. 
    // Ref:: https://developers.facebook.com/docs/games/requests/android#sending-requests
    // 1> Request with destination
    public void SendGiftRequest(string message, string title , string objectId, string[] toUserId)
    {
        if ( ! OGKey.EnableTech ) 
            return ; 

        if ( LogEnabled )
            Debug.Log(string.Format("[{0}].{1}: called",GetType().Name,MethodInfo.GetCurrentMethod().Name));

        if ( !FB.IsLoggedIn )
        {
            if ( LogEnabled )
                Debug.Log(string.Format("[{0}].{1}: FB not login, failed",GetType().Name,MethodInfo.GetCurrentMethod().Name));
            if ( onSendGiftRequestCompleteDelegate != null )
                onSendGiftRequestCompleteDelegate(false);
            return ; 
        }

        // Same empty-recipient rule as SendAskforRequest: false is reported and no dialog opens.
        if ( toUserId.Count() == 0 )
        {
            if ( onSendGiftRequestCompleteDelegate != null )
                onSendGiftRequestCompleteDelegate(false) ;
            return ;     
        }

        // Sent with OGActionType.SEND and data gift; a stored actionType of send is what
        // ReceiveGiftRequest matches when these are accepted.
        FB.AppRequest(message,
                      OGActionType.SEND,
                      objectId,
                      toUserId,
                      "gift",
                      title,
                      OnSendGiftRequestComplete);
    }

    /// <summary>
    /// Friend-selector overload of SendGiftRequest, using the shared filter mapping.
    /// </summary>
    public void SendGiftRequest(string message, string title , string objectId, int? maxRecipients = null, FacebookFriendSeleter filter = FacebookFriendSeleter.All)
    {
        if ( ! OGKey.EnableTech ) 
            return ; 

        if ( LogEnabled )
            Debug.Log(string.Format("[{0}].{1}: called",GetType().Name,MethodInfo.GetCurrentMethod().Name));

        if ( !FB.IsLoggedIn )
        {
            if ( LogEnabled )
                Debug.Log(string.Format("[{0}].{1}: FB not login, failed",GetType().Name,MethodInfo.GetCurrentMethod().Name));
            if ( onSendGiftRequestCompleteDelegate != null )
                onSendGiftRequestCompleteDelegate(false);
            return ; 
        }

        List<object> filters = new List<object>() ; 
        switch (filter)
        {
            case FacebookFriendSeleter.All:
                break ; 
            
            case FacebookFriendSeleter.AppNonUser:
                filters.Add("app_non_users") ; 
                break ; 

            case FacebookFriendSeleter.AppUser:
                filters.Add("app_users") ; 
                break ; 
        }

        FB.AppRequest(message,
                      OGActionType.SEND,
                      objectId,
                      filters.Count > 0 ? filters : null,
                      null,
                      maxRecipients,
                      "gift",
                      title,
                      OnSendGiftRequestComplete);
    }

    /// <summary>
    /// Reports success for an error-free, non-cancelled dialog; nothing is stored locally.
    /// </summary>
    private void OnSendGiftRequestComplete( IResult result )
    {
        bool isSuccess = false ; 

        if ( LogEnabled )
            Debug.Log(string.Format("[{0}].{1}: called",GetType().Name,MethodInfo.GetCurrentMethod().Name));

        if ( IsFBResultGetError(result,string.Format("[{0}].{1}",GetType().Name,MethodInfo.GetCurrentMethod().Name)) )
        {
            if ( onSendGiftRequestCompleteDelegate != null )
                onSendGiftRequestCompleteDelegate(isSuccess);
            return ;
        }
        if ( LogEnabled )
            Debug.Log(string.Format("[{0}].{1}: result.Text = {2}",GetType().Name,MethodInfo.GetCurrentMethod().Name,result.RawResult));

        SimpleJSON.JSONNode jResult = SimpleJSON.JSONNode.Parse(result.RawResult);
        if ( !jResult["cancelled"].AsBool )
        {
            isSuccess = true ; 
        }
        if ( onSendGiftRequestCompleteDelegate != null )
            onSendGiftRequestCompleteDelegate(isSuccess);
    }
    #endregion

    #region Receive_Gift_Request_API
    // Receive gift
    public void ReceiveGiftRequest(string[] requestId )
    {
        // Accepts gifts without checking the SDK session: each id matching a stored send request
        // not yet marked is collected, its objectId reported, and the request marked and deleted
        // through DeleteRequest. A duplicate id in requestId is taken once, because the first pass
        // marks it and the Find filter then excludes it. The delegate fires even when nothing
        // matched, with an empty list. The model is not saved here.
        if ( ! OGKey.EnableTech ) 
            return ; 

        if ( LogEnabled )
            Debug.Log(string.Format("[{0}].{1}: called",GetType().Name,MethodInfo.GetCurrentMethod().Name));

        List<string> objectIds = new List<string>() ; 
        foreach ( var id in requestId )
        {
            FacebookAppRequest appRequest = m_db.appRequests.Find(x => x.id == id && x.actionType == "send" && !x.isWaitForDelete ) ; 
            if ( appRequest == null )
                continue ; 
            if ( appRequest.isWaitForDelete )
                continue ; 

            // Appended to the shared list that ReplyAskforRequest clears before its own use.
            apprequestsTemp.Add(appRequest) ; 
            objectIds.Add(appRequest.objectId);

            // Marked right away, so a repeated accept before the next refresh cannot collect the
            // same gift twice.
            DeleteRequest(id) ; 
        }
        if ( onReceiveGiftCompleteDelegate != null )
            onReceiveGiftCompleteDelegate(objectIds);
    }
    /// <summary>
    /// Accepts every stored send request not yet marked for deletion.
    /// </summary>
    public void ReceiveAllGiftRequest()
    {
        if ( ! OGKey.EnableTech ) 
            return ; 

        if ( LogEnabled )
            Debug.Log(string.Format("[{0}].{1}: called",GetType().Name,MethodInfo.GetCurrentMethod().Name));

        List<string> allgiftRequestIds = new List<string>() ; 
        foreach ( var appReq in m_db.appRequests )
        {
            if ( appReq.actionType == "send" && !appReq.isWaitForDelete)
                allgiftRequestIds.Add(appReq.id) ; 
        }
        ReceiveGiftRequest(allgiftRequestIds.ToArray()) ; 
    }
   
    /// <summary>
    /// Downloads up to OGFacebookNumOfAppRequest pending app requests, with the fields
    /// OnRefreshGiftRequestsComplete copies into FacebookAppRequest.
    /// </summary>
    public void RefreshGiftRequests()
    {
        if ( ! OGKey.EnableTech ) 
            return ; 

        if ( LogEnabled )
            Debug.Log(string.Format("[{0}].{1}: called",GetType().Name,MethodInfo.GetCurrentMethod().Name));

        if ( !FB.IsLoggedIn )
        {
            if ( LogEnabled )
                Debug.Log(string.Format("[{0}].{1}: FB not login, failed",GetType().Name,MethodInfo.GetCurrentMethod().Name));
            if ( onRefreshGiftRequestsCompleteDelegate != null )
                onRefreshGiftRequestsCompleteDelegate(false) ; 
            return ; 
        }
        
        FB.API(   "me/apprequests?fields=action_type,data,from,id,message,object,to,created_time&limit=" + OG.Remote.Config.OGFacebookNumOfAppRequest
                  , HttpMethod.GET
                  , OnRefreshGiftRequestsComplete
                  );
    }
    /// <summary>
    /// Merges incoming requests into the model. Only entries whose data field equals gift are kept,
    /// which takes in both gifts and ask-for requests since both are sent with that data value;
    /// actionType tells them apart. New ids are appended, and a known id already marked is deleted
    /// on the server again. Marked entries are then purged, invites cleaned up, the model saved and
    /// true reported.
    /// </summary>
    private void OnRefreshGiftRequestsComplete( IResult result )
    {
        bool isSuccess = false ; 

        if ( IsFBResultGetError(result,string.Format("[{0}].{1}",GetType().Name,MethodInfo.GetCurrentMethod().Name)) )
        {
            if ( onRefreshGiftRequestsCompleteDelegate != null )
                onRefreshGiftRequestsCompleteDelegate(isSuccess) ; 
            return ; 
        }
        isSuccess = true ; 
        if ( LogEnabled )
            Debug.Log(string.Format("[{0}].{1}: result.Text = {2}",GetType().Name,MethodInfo.GetCurrentMethod().Name,result.RawResult));

        SimpleJSON.JSONNode jResult = SimpleJSON.JSONNode.Parse(result.RawResult);

        // Recreated if null so that Exists and Add below work on a fresh model.
        if ( m_db.appRequests == null )
            m_db.appRequests = new List<FacebookAppRequest>() ;

        if ( jResult["data"].AsArray.Count == 0 )
        {
            if ( LogEnabled )
                Debug.Log(string.Format("[{0}].{1}: Have no request data",GetType().Name,MethodInfo.GetCurrentMethod().Name));
        }
        else
        {
            SimpleJSON.JSONArray jnarray = jResult["data"].AsArray;
            foreach( SimpleJSON.JSONNode node in jnarray )
            {
                string actionTypeStr = node["data"] ; 
                if ( actionTypeStr == "gift" )
                {
                    // Every new entry starts unmarked, so it is eligible for accept or reply.
                    FacebookAppRequest apprequest = new FacebookAppRequest() ; 
                    apprequest.id               = node["id"]  ; 
                    apprequest.data             = node["data"] ; 
                    apprequest.actionType       = node["action_type"] ;
                    apprequest.fromUserId       = node["from"]["id"] ; 
                    apprequest.fromUserName     = node["from"]["name"]  ; 
                    apprequest.objectId         = node["object"]["id"]  ; 
                    apprequest.objectTitle      = node["object"]["title"]  ; 
                    apprequest.isWaitForDelete  = false ; 
                    // Existing unmarked entries stay as stored; a refresh does not overwrite a
                    // known request.
                    if ( !m_db.appRequests.Exists(x=> x.id == apprequest.id ) )
                    {
                        m_db.appRequests.Add(apprequest) ; 
                    }
                    else if ( m_db.appRequests.Find(x => x.id == apprequest.id).isWaitForDelete ) // If appRequest already get and wait for delete .
                    {
                        DeleteRequest(apprequest.id) ; 
                    }
                } 
            }
        }
        // Purging after the loop lets the loop still see the deletion markers; entries marked
        // during this pass are purged too.
        RemoveIsWaitForDeleteRequest() ; 
        CleanInviteRequest() ; 
        // Saved after purging, so marked entries are not written back.
        Singleton<OGDatastore>.Instance.SaveModelToDisk<FacebookDb>() ; 
        if ( onRefreshGiftRequestsCompleteDelegate != null )
            onRefreshGiftRequestsCompleteDelegate(isSuccess) ; 

    }

    /// <summary>
    /// Marks the stored request, if any, and sends a DELETE for its id. The local entry stays until
    /// RemoveIsWaitForDeleteRequest runs during the next refresh, and its marker keeps it out of
    /// the accept and reply lookups until then.
    /// </summary>
    private void DeleteRequest( string requestId)
    {
        if ( LogEnabled )
            Debug.Log(string.Format("[{0}].{1}: called",GetType().Name,MethodInfo.GetCurrentMethod().Name));

        // Set isWaitForDelete = true, removed later in RemoveIsWaitForDeleteRequest()
        if ( m_db.appRequests.Find(x => x.id == requestId) != null )
        {
            // A missing local entry is not treated as an error; the server DELETE is still sent.
            m_db.appRequests.Find(x => x.id == requestId).isWaitForDelete = true;
        }

        FB.API(requestId,HttpMethod.DELETE,OnDeleteRequestComplete);
    }
    /// <summary>
    /// Failures are only logged through IsFBResultGetError; the local marker stays set either way.
    /// </summary>
    private void OnDeleteRequestComplete( IResult result )
    {
        if ( LogEnabled )
            Debug.Log(string.Format("[{0}].{1}: called",GetType().Name,MethodInfo.GetCurrentMethod().Name));

        if ( IsFBResultGetError(result,string.Format("[{0}].{1}",GetType().Name,MethodInfo.GetCurrentMethod().Name)) )
        {
            return ; 
        }

        if ( LogEnabled )
            Debug.Log(string.Format("[{0}].{1}: result.Text = {2}",GetType().Name,MethodInfo.GetCurrentMethod().Name,result.RawResult));
    }

    /// <summary>
    /// Walks backwards so RemoveAt does not shift entries still to be visited. Example: [A marked,
    /// B, C marked] removes C at index 2, keeps B, removes A at index 0, leaving [B].
    /// </summary>
    private void RemoveIsWaitForDeleteRequest()
    {
        if ( LogEnabled )
            Debug.Log(string.Format("[{0}].{1}: called",GetType().Name,MethodInfo.GetCurrentMethod().Name));
        if ( m_db.appRequests == null )
            return;
        for (int i = m_db.appRequests.Count - 1; i >= 0;i--)
        {
            if ( m_db.appRequests[i].isWaitForDelete )
            {
                m_db.appRequests.RemoveAt(i);
            }
        }
    }
    #endregion
    /// <summary>
    /// Builds a Graph path for a user's picture with optional width, height and type. Example: id
    /// 123 with width 50 gives /123/picture?g&amp;width=50&amp;redirect=false. Because
    /// &amp;redirect=false is always appended, args is never empty and the query part is always
    /// added.
    /// </summary>
    public string GetPictureURL(string facebookID, int? width = null, int? height = null, string type = null)
    {
        string url = string.Format(@"/{0}/picture", facebookID);
        string args = width != null ? "&width=" + width : string.Empty;
        args += height != null ? "&height=" + height : string.Empty;
        args += type != null ? "&type=" + type : string.Empty;
        args += "&redirect=false";
        if (args != string.Empty)
        {
            url += "?g" + args;
        }
        return url;
    }

	
    /// <summary>
    /// Treats a result as failed in three cases: a non-empty Error, a body whose parsed JSON has an
    /// error entry, or an empty body. Each case logs with methodName as its prefix, which callers
    /// build from the class and current method names.
    /// </summary>
    private bool IsFBResultGetError( IResult result , string methodName)
    {
        bool isError = false ; 
        if ( !string.IsNullOrEmpty(result.Error) )
        {
            Debug.LogError(string.Format("{0}: result.Error = {1}\n result.Text = {2}", methodName,result.Error,result.RawResult) ) ; 
            isError = true ; 
        }
        else if ( !string.IsNullOrEmpty(result.RawResult) ) 
        {
            SimpleJSON.JSONNode jnode = SimpleJSON.JSONNode.Parse(result.RawResult);
            if ( jnode["error"] != null )
            {
                 Debug.LogError(string.Format("{0}: result.Text = {1}", methodName,result.RawResult) ) ; 
                 isError = true ;  
            }
        }
        else
        {
            Debug.LogError(string.Format("{0}: empty reponse", methodName) ) ; 
            isError = true ; 
        }
        return isError ; 
    }

    // Share
    // Ref: https://developers.facebook.com/docs/android/share/v2.2
    // Ref: https://developers.facebook.com/docs/android/share/
    // FB.ShareLink()          ---> Sends link to Facebook through native app.
    // FB.FeedShare() ---> Send link to specific friend (toFrendId ) through Web UI . 
    //                     UI show preview of your post, you can change message in this UI.
    // Sample code:
    // OG.Facebook.Share("" , "sample title" , "sample description" , "http://www.google.com" )
    public void Share(string toFrendId = "" , string title = "" , string description = "" , string shareUrl = "" , string photoUrl = "" )
    {
        // An empty toFrendId uses ShareLink; any other value uses FeedShare addressed to that id.
        // Empty URL strings become null Uri values, while a malformed non-empty URL makes the Uri
        // constructor throw. No callback is passed, so the outcome is not reported.
        if ( string.IsNullOrEmpty(toFrendId))
            FB.ShareLink(((string.IsNullOrEmpty( shareUrl)) ? null : new Uri(shareUrl))   // link to share
                , title                         // content title
                , description                   // content description
                , ((string.IsNullOrEmpty( photoUrl)) ? null : new Uri(photoUrl))    // photo url
                , null                          // callback
                );
        else
            FB.FeedShare( toFrendId          // toId , facebook user name here 
                , ((string.IsNullOrEmpty( shareUrl)) ? null : new Uri(shareUrl))          // link
                , string.Empty              // link name
                , title                      // link caption
                , description                // link description
                , ((string.IsNullOrEmpty( photoUrl)) ? null : new Uri(photoUrl))   // picture
                , string.Empty              // mediaSource 
                , null                      // callback
            );
    }


    /// <summary>
    /// Registers debug buttons through OG.Backdoor; each button calls into OG.Facebook when
    /// pressed, not at registration.
    /// </summary>
    public void _RegisterBackdoor()
    {
        OG.Backdoor.AddTitle("[ OGFacebook ]") ; 
        // The SDK received the log setting when FB.Init ran, so only this class's logging follows
        // the toggle until FB.Init is called again.
        OG.Backdoor.AddButton( "Enable/Disable Logs"                        , ()=>
                                                                        {
                                                                            OG.Facebook.LogEnabled = !OG.Facebook.LogEnabled ; 
                                                                            OGUtil.SendStatusToBackdoor("Facebook Log Enabled = " + OG.Facebook.LogEnabled);
                                                                        } );
        OG.Backdoor.AddButton( "Login"                                 , OG.Facebook.ReadPermissionLogin );
        OG.Backdoor.AddButton( "Show Picture"                               , OG.Facebook._OGFacebookShowPicture );
        OG.Backdoor.AddButton( "Publish Login"                         , OG.Facebook.PublishPermissionLogin );
        OG.Backdoor.AddSpacing() ; 
        OG.Backdoor.AddButton( "Score Post 1pts"                        , ()=>
                                                                        {
                                                                            OG.Facebook.ScorePostMe(1) ; 
                                                                        } );
        OG.Backdoor.AddButton( "Score Get"                              , OG.Facebook.ScoreGetMeAndFriends );
        OG.Backdoor.AddButton( "Score Delete"                       , OG.Facebook.ScoreDeleteMe );
        OG.Backdoor.AddSpacing() ; 
        OG.Backdoor.AddButton( "Invite All"                             , ()=>
                                                                        {
                                                                            // Caps the friend selector at 100 recipients.
                                                                            OG.Facebook.SendInviteRequest( "sample message" , "sample title" , 100 , FacebookFriendSeleter.All ) ;
                                                                        } );
        OG.Backdoor.AddButton( "Invite App non user"                    , ()=>
                                                                        {
                                                                            OG.Facebook.SendInviteRequest( "sample message" , "sample title" , 100 , FacebookFriendSeleter.AppNonUser ) ;
                                                                        } );
        OG.Backdoor.AddButton( "Invite App user"                    , ()=>
                                                                        {
                                                                            OG.Facebook.SendInviteRequest( "sample message" , "sample title" , 100 , FacebookFriendSeleter.AppUser ) ;
                                                                        } );
        OG.Backdoor.AddSpacing() ; 
        OG.Backdoor.AddButton( "Share"                                                  , ()=>
                                                                        {
                                                                            OG.Facebook.Share( string.Empty , "sample title" , "sample description" , "http://www.google.com" , string.Empty ) ;
                                                                        } );
        OG.Backdoor.AddButton( "Share to friend[0]"                                     , ()=>
                                                                        {
                                                                            // Indexes friends[0] when pressed, so at least one
                                                                            // friend must already be loaded.
                                                                            OG.Facebook.Share( OG.Facebook.Db.friends[0].id  , "sample title" , "sample description" , "http://www.google.com" , string.Empty ) ;
                                                                        } );
       OG.Backdoor.AddSpacing() ; 
       OG.Backdoor.AddButton( "Print Facebook Db"                                       , ()=>{
                                                                            OG.Datastore._PrintModelFromCache<FacebookDb>() ;
                                                                    } )  ; 
        OG.Backdoor.AddButton( "Logout"                                 , OG.Facebook.Logout );
    }


    // [Main Backdoor UI] This method gets a user picture and sets it to the sprite so we can view the picture
    public void _OGFacebookShowPicture()
    {
        // Needs a scene object named FacebookPictureSprite carrying a SpriteRenderer; a null
        // result from GetSpriteOfUserPicture clears the shown sprite.
        if ( Singleton<OGFacebook>.Instance.Db != null && Singleton<OGFacebook>.Instance.Db.me != null )
        {
            GameObject sprite = GameObject.Find("FacebookPictureSprite");
            sprite.GetComponent<SpriteRenderer>().sprite = Singleton<OGFacebook>.Instance.GetSpriteOfUserPicture( Singleton<OGFacebook>.Instance.Db.me.id ); 
            OGUtil.SendStatusToBackdoor("Show Picture [ DONE ]") ; 
        }
    }
}
