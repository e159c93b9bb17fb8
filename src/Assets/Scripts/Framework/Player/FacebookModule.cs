/*
 * Runs the Facebook login flow and keeps Facebook player records. LoginToFacebook initializes the
 * SDK if needed and logs in with the default read permissions unless a session is already open. It
 * then fetches the user's profile through a FacebookAPICall with a 10-second timeout and reports
 * an EFacebookErrorCode through OnFacebookLoginComplete, and failures along this path are reported
 * through the same event. AskForPermissions checks the requested permissions against the access
 * token, asks only when some are missing and reports the outcome through
 * OnUserPermissionsConfirmed. Players looked up by id are cached in a map that sign-out empties
 * unless it is an account switch.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using FullSerializer;
using Facebook.Unity;

public class FacebookModule : AbstractModule<FacebookModule>
{
    //CONSTANTS
    public const float DEFAULT_API_CALL_TIMEOUT_DURATION = 10f; //10 seconds

    const string NATIVE_BRIDGE_GAMEOBJECT_NAME = "FacebookModuleNativeBridge";

    const string PERMISSION_SEPARATOR = ",";

    const string PERMISSIONS_API_URL = "/me/permissions";
    /// <summary>
    /// Both formats take a user id, or "me" for the logged-in user; the tracking form adds the
    /// fields that LogGraphData reads.
    /// </summary>
    const string USER_INFO_API_URL = "/{0}?fields=id,first_name,last_name";
    const string USER_INFO_FOR_TRACKING_API_URL = "/{0}?fields=id,first_name,last_name,age_range,gender,email,timezone,locale";

    //FIELDS
    private readonly List<string> DEFAULT_PERMISSIONS = new List<string> { EFacebookPermission.USER_FRIENDS, EFacebookPermission.EMAIL };

    /// <summary>
    /// Stored by AskForPermissions so that the login callback can check the new token against the
    /// same list.
    /// </summary>
    string[] mRequestedPermissionList;

    FacebookPlayer mLoggedFacebookPlayer;
    /// <summary>
    /// Players cached by Facebook id. The map is created in HandleModuleReady, so
    /// CacheFacebookPlayer needs the module to be ready first.
    /// </summary>
    Dictionary<string, FacebookPlayer> mFacebookPlayerMap;

    public event Action<EFacebookErrorCode> OnFacebookLoginComplete;
    public event Action<bool> OnUserPermissionsConfirmed;

    bool mIsFacebookInitialized;

    #region ABSTRACTMODULE IMPLEMENTATION
    protected override void HandleModuleReady()
    {
        mFacebookPlayerMap = new Dictionary<string, FacebookPlayer>();
    }

    protected override void HandleTemplateFilesUpdated(){}

    protected override void HandleUserSignedOut()
    {
        // An account switch keeps the logged player and the cached players; any other sign-out
        // drops them along with their cached pictures.
        if(false == BelmeZa.MonoSingleton<AuthenticationModule>.Instance.IsLogOutForAccountSwitch)
        {
            mLoggedFacebookPlayer = null;

            foreach(FacebookPlayer player in mFacebookPlayerMap.Values)
            {
                player.ClearCachedProfilePicture();
            }

            mFacebookPlayerMap.Clear();
        }
    }
    #endregion

    public List<string> DefaultPermissionsString
    {
        // Returns the module's own list, so a caller that changes it also changes what later
        // logins request.
        get { return DEFAULT_PERMISSIONS; }
    }

    public string UserFacebookId
    {
        get 
        {
            if(mLoggedFacebookPlayer != null)
            {
                return mLoggedFacebookPlayer.FacebookUniqueId;
            } 
            // Empty when no profile has been fetched yet, or after a full sign-out.
            return string.Empty;
        }
    }

    public FacebookPlayer User
    {
        get{ return mLoggedFacebookPlayer; }
    }

    public bool IsLoggedAsFacebookUser
    {
        get { return BelmeZa.MonoSingleton<AuthenticationModule>.Instance.LoginType == ELoginProcessType.Facebook; }
    }

    public void LoginToFacebook()
    {
        InitializeFacebook();
    }

    private void InitializeFacebook()
    {
        // An SDK that is already initialized goes straight to login; otherwise login waits for the
        // init callback.
        if(FB.IsInitialized)
        {
            Login();
        }
        else 
        {
            try
            {
                FB.Init(OnFacebookInitialized);
            }
            catch(Exception)
            {
                RaiseFacebookLoginComplete(EFacebookErrorCode.LoginNotSupported);
            }
        }
    }

    private void OnFacebookInitialized()
    {
        // Ignores repeated init callbacks so that Login starts only once; the flag is never reset,
        // not even on sign-out.
        if(mIsFacebookInitialized)
        {
            return;
        }

        mIsFacebookInitialized = true;
        
        Login();
    }

    private void Login()
    {
        // A session that is still open from earlier skips the login dialog and fetches the profile
        // directly.
        if(FB.IsLoggedIn)
        {
            GetFacebookUserInformation();
        }
        else
        {
            try
            {
                FB.LogInWithReadPermissions(DefaultPermissionsString, OnFacebookLoginCompleted);
            }
            catch(Exception ex)
            {
                Logger.Log(ELogCategory.Loading, "Facebook Login failed (" + ex.Message + ")", ELogLevel.Error);
                RaiseFacebookLoginComplete(EFacebookErrorCode.UnknownError);
            }

        }
    }

    private void OnFacebookLoginCompleted(ILoginResult aResult)
    {
        // The checks run in order: no result, then an error, then a session that is still closed,
        // which is treated as a cancel; only a live session moves on to the profile fetch.
        if(aResult == null)
        {
            Logger.Log(ELogCategory.Facebook, "Facebook Login Failed (message: no result)", ELogLevel.Error);
            RaiseFacebookLoginComplete(EFacebookErrorCode.UnknownError);
        }
        else if(!string.IsNullOrEmpty(aResult.Error))
        {
            Logger.Log(ELogCategory.Facebook, "Facebook Login Failed (message: " + aResult.Error + ")", ELogLevel.Error);
            RaiseFacebookLoginComplete(EFacebookErrorCode.UnknownError);
        }
        else if(!FB.IsLoggedIn)
        {
            Logger.Log(ELogCategory.Facebook, "Login cancelled by the User.", ELogLevel.Warning);
            RaiseFacebookLoginComplete(EFacebookErrorCode.LoginCancelled);
        }
        else
        {
            GetFacebookUserInformation();
        }
    }

    private void GetFacebookUserInformation()
    {
        // Queries "me" with the tracking fields, so the same response both builds the user and
        // feeds LogGraphData.
        string queryFormat = string.Format(USER_INFO_FOR_TRACKING_API_URL, "me");
        new FacebookAPICall(queryFormat, OnFacebookUserInformationReceived, DEFAULT_API_CALL_TIMEOUT_DURATION);
    }

    /// <summary>
    /// Fetches only another user's id and names. The caller's callback receives the
    /// FacebookAPICall, which reports unsuccessful if the 10-second timeout fires first.
    /// </summary>
    public void GetFacebookUserInformation(string aUserFacebookId, Action<FacebookAPICall> aCallback)
    {
        string queryFormat = string.Format(USER_INFO_API_URL, aUserFacebookId);
        new FacebookAPICall(queryFormat, aCallback, DEFAULT_API_CALL_TIMEOUT_DURATION);
    }

    private void OnFacebookUserInformationReceived(FacebookAPICall aFacebookAPICall)
    {
        // This is also the timeout path, because a call that timed out has no result.
        if(!aFacebookAPICall.IsSuccessful)
        {
            RaiseFacebookLoginComplete(EFacebookErrorCode.UserNotFound);
            return;
        }
        
        IGraphResult result   = aFacebookAPICall.Result;

        if(result.Error != null)
        {
            Logger.Log(ELogCategory.Facebook, "Facebook User could not be retrieved (" + result.Error + ")", ELogLevel.Error);
            RaiseFacebookLoginComplete(EFacebookErrorCode.UserNotFound);
            return;
        }

        IDictionary<string, object> dictionary = result.ResultDictionary;

        // Replaces any player logged in before; this object is not added to the player cache.
        mLoggedFacebookPlayer = FacebookPlayer.FromAPIResult(dictionary);
        
        LogGraphData(dictionary as Dictionary<string, object>);

        RaiseFacebookLoginComplete(EFacebookErrorCode.Success);
    }

    void LogGraphData(Dictionary<string, object> aGraphData)
    {
        // A missing key or a wrong type throws, is caught and logged, and no event is sent; the
        // login still counts as a success.
        try
        {
            Dictionary<string, object> dict = aGraphData["age_range"] as Dictionary<string, object>;

            // A missing bound prints as "?"; for example, min 21 with no max gives "21-?".
            object minAge = dict.ContainsKey("min") ? dict["min"] : "?";
            object maxAge = dict.ContainsKey("max") ? dict["max"] : "?";

            string age = string.Format("{0}-{1}", minAge, maxAge);
            string gender = aGraphData["gender"].ToString();
            string locale = aGraphData["locale"].ToString();

            Dictionary<string, object> param = VELNOROHandler.GetSharedExtensionData();
            param.Add("email", aGraphData["email"]);
            param.Add("first_name", aGraphData["first_name"]);
            param.Add("last_name", aGraphData["last_name"]);
            param.Add("age", age);
            param.Add("sex", gender);
            param.Add("locale", locale);
            param.Add("timezone", aGraphData["timezone"]);
            param.Add("apiversion", "v2.4");

            BelmeZa.MonoSingleton<AdModule>.Instance.PellaNoBI.LogEvent(EGHBIEvent.GraphData, age, gender, locale, param);
        }
        catch(Exception ex)
        {
            Debug.Log("User's Graph Data could not be tracked (" + ex.Message + ")");
        }
    }

    private void RaiseFacebookLoginComplete(EFacebookErrorCode aErrorCode)
    {
        if(OnFacebookLoginComplete != null)
        {
            OnFacebookLoginComplete(aErrorCode);
        }
    }

    public void LogOut()
    {
        // Only closes the SDK session; the cached players and the logged user stay as they are.
        if(FB.IsLoggedIn)
        {
            FB.LogOut();
        }
    }

    public void AskForPermissions(string aPermission)
    {
        AskForPermissions(new string[]{aPermission});
    }

    public void AskForPermissions(string[] aPermissionList)
    {
        mRequestedPermissionList = aPermissionList;

        // Reads the current access token, so a Facebook login must have completed first. When
        // every requested name is already granted, no dialog opens and the event reports true.
        if(!IsPermissionGranted(mRequestedPermissionList, Facebook.Unity.AccessToken.CurrentAccessToken.Permissions))
        {
            List<string> permissons = new List<string>();
            foreach (string permission in aPermissionList)
            {
                permissons.Add(permission);
            }
            FB.LogInWithReadPermissions(permissons, OnNewPermissionsRequested);
        }
        else
        {
            RaiseUserPermissionsAsked(true);
        }
    }

    /// <summary>
    /// Collects the requested names that are absent from the granted set and returns true when none
    /// are missing. Being present counts as granted, and an empty request returns true. Example:
    /// asking for email and user_friends with only email granted leaves user_friends missing, so
    /// the result is false.
    /// </summary>
    private bool IsPermissionGranted(string[] aPermissionList, IEnumerable<string> currentPermissions)
    {
        List<string> request = new List<string>();

        foreach (string permission in aPermissionList)
        {
            bool found = false;
            foreach (string grantedPermission in currentPermissions)
            {
                if (grantedPermission == permission)
                {
                    found = true;
                    break;
                }
            }
            if (!found)
            {
                request.Add(permission);
            }
        }

        return request.Count == 0;
    }

    private void OnNewPermissionsRequested(ILoginResult aResponse)
    {
        // A missing response or a missing token counts as a refusal.
        if(aResponse == null || aResponse.AccessToken == null)
        {
            RaiseUserPermissionsAsked(false);
        }
        else
        {
            // Rechecks the whole requested list, so granting some permissions but not all reports
            // false.
            if(IsPermissionGranted(mRequestedPermissionList, aResponse.AccessToken.Permissions))
            {
                RaiseUserPermissionsAsked(true);
            }
            else
            {
                RaiseUserPermissionsAsked(false);
            }
        }
    }

    private void RaiseUserPermissionsAsked(bool aIsAllGranted)
    {
        if(OnUserPermissionsConfirmed != null)
        {
            OnUserPermissionsConfirmed(aIsAllGranted);
        }
    }

    public string GetPermissionString(string[] aPermissionList)
    {
        // For example, email and user_friends give "email,user_friends".
        return string.Join(PERMISSION_SEPARATOR, aPermissionList);
    }
        
    public FacebookPlayer CacheFacebookPlayer(string aFacebookPlayerId, string aFirstName = "", string aLastName = "")
    {
        // An existing entry is returned unchanged, and the names passed in this call are ignored
        // for it.
        if(mFacebookPlayerMap.ContainsKey(aFacebookPlayerId))
        {
            return mFacebookPlayerMap[aFacebookPlayerId];
        }

        FacebookPlayer player = new FacebookPlayer(aFacebookPlayerId);
        player.SetName(aFirstName, aLastName);
        mFacebookPlayerMap.Add(aFacebookPlayerId, player);

        return player;
    }
}
