/*
 * Keeps the signed-in user's friend lists: Facebook friends by Facebook id, and other followed
 * players ("random" friends) by server user id together with their player objects.
 * FetchUserFacebookFriends asks for the friends permission, reads the user's friends from the
 * Facebook Graph API, caches their names in FacebookModule and sends their ids to the game server.
 * FetchUserRandomFriends sends the same server request without ids. Both server replies pass
 * through OnGetUserFriendsResponse, which rebuilds all three lists and raises
 * OnUserFacebookFriendsFetched. A time gate limits Facebook refreshes, and sign-out resets it and
 * empties the lists; follow, unfollow, add and remove calls edit the server or the local lists
 * separately.
 */
using System.Collections.Generic;
using BelmeZa;
using Facebook.Unity;
using UnityEngine;
using ObreVik;

public class FriendModule : AbstractModule<FriendModule>
{
    private const string USER_FRIENDS_API_URL = "/me/friends?fields=first_name,last_name&limit=50";
    private const int INTERVAL_BETWEEN_REFRESHES = 3600000; //1 HOUR
    /// <summary>
    /// Facebook ids of players flagged as Facebook friends; IsFacebookFriend and
    /// GetFacebookFriendById look ids up here.
    /// </summary>
    private List<string> mFacebookFriendIdList;
    /// <summary>
    /// Server user ids, as strings, of all other friends; every method here that adds or removes a
    /// random friend changes this list and mRandomFriendList together.
    /// </summary>
    private List<string> mRandomFriendIdList;
    private List<AbstractPlayer> mRandomFriendList;
    /// <summary>
    /// Limits Facebook refreshes; created when the module is ready and reset on sign-out, so the
    /// next user can fetch at once.
    /// </summary>
    private TimeGate mTimeGate;

    protected override void HandleModuleReady()
    {
        mFacebookFriendIdList = new List<string>();
        mRandomFriendIdList = new List<string>();
        mRandomFriendList = new List<AbstractPlayer>();
        mTimeGate = MonoSingleton<TimeModule>.Instance.CreateTimeGate(INTERVAL_BETWEEN_REFRESHES);
    }

    protected override void HandleTemplateFilesUpdated() { }

    protected override void HandleUserSignedOut()
    {
        mTimeGate.Reset();
        mFacebookFriendIdList.Clear();
        mRandomFriendIdList.Clear();
        mRandomFriendList.Clear();
    }

    public List<string> FacebookFriendIdList
    {
        get { return mFacebookFriendIdList.Clone(); }
    }

    public List<string> FriendIdList
    {
        get
        {
            // Facebook ids come first, then random friend user ids, in one list that doesn't mark
            // which kind each id is.
            List<string> friendIdList = mFacebookFriendIdList.Clone();
            friendIdList.AddRange(mRandomFriendIdList);
            return friendIdList;
        }
    }

    public void FetchUserRandomFriends()
    {
        // The request carries no FacebookIdList, but the reply goes through the same handler, so
        // it also replaces the Facebook friend list and raises OnUserFacebookFriendsFetched.
        ServerComManager.Instance.Request<GetUserFriendsResponse>(new GetUserFriendsRequest(), serverResponse =>
        {
            OnGetUserFriendsResponse(serverResponse);
        });
    }

    /// <summary>
    /// Raised with Success or FriendNotFetched by both fetch methods, including when the time gate
    /// is closed and no request is made.
    /// </summary>
    public event System.Action<EFriendErrorCode> OnUserFacebookFriendsFetched;

    public void FetchUserFacebookFriends()
    {
        if (mTimeGate.IsAvailable)
        {
            // Unlock runs before any request goes out, so whatever it records happens even if
            // permission is refused or the Graph call fails.
            mTimeGate.Unlock();
            // Subscribing before asking makes sure the confirmation is caught; the handler
            // unsubscribes itself, so each call handles one confirmation.
            FacebookModule.Instance.OnUserPermissionsConfirmed += OnUserPermissionsConfirmed;
            FacebookModule.Instance.AskForPermissions(EFacebookPermission.USER_FRIENDS);
        }
        else
        {
            if (EnvironmentUtil.IsDebugEnvironment)
            {
                int timeLeft = mTimeGate.RemainingSeconds;
                Logger.Log(ELogCategory.Utils, "Next Friends refresh in " + timeLeft + " seconds.");
            }

            // With the gate closed the cached lists are kept as they are and Success is reported
            // straight away.
            RaiseUserFacebookFriendsFetched(EFriendErrorCode.Success);
        }
    }

    private void OnUserPermissionsConfirmed(bool aIsAllowed)
    {
        // Removed first so a later permission confirmation for another feature doesn't run this
        // handler again.
        FacebookModule.Instance.OnUserPermissionsConfirmed -= OnUserPermissionsConfirmed;

        if (aIsAllowed)
        {
            new FacebookAPICall(USER_FRIENDS_API_URL, OnUserFacebookFriendsResponse);
        }
        else
        {
            RaiseUserFacebookFriendsFetched(EFriendErrorCode.FriendNotFetched);
        }
    }

    private void OnUserFacebookFriendsResponse(FacebookAPICall aFacebookAPICall)
    {
        if (!aFacebookAPICall.IsSuccessful)
        {
            RaiseUserFacebookFriendsFetched(EFriendErrorCode.FriendNotFetched);
        }
        else
        {
            var result = aFacebookAPICall.Result;

            // A call can succeed as a transport and still carry a Graph error, which is checked
            // separately here.
            if (result.Error != null)
            {
                Logger.Log(ELogCategory.Friends, "User's Facebook Friends could not be retrieved (" + result.Error + ")", ELogLevel.Error);
                RaiseUserFacebookFriendsFetched(EFriendErrorCode.FriendNotFetched);
            }
            else
            {
                GetUserFriendsRequest getUserFriendsRequest = new GetUserFriendsRequest();
                getUserFriendsRequest.FacebookIdList = new List<string>();

                var resultDictionary = result.ResultDictionary as Dictionary<string, object>;
                // The "data" array holds one dictionary per friend with the id, first_name and
                // last_name fields requested in the URL; only this single response is read, so at
                // most the limit of 50 friends is sent on.
                var resultList = resultDictionary["data"] as List<object>;

                for (int i = 0, count = resultList.Count; i < count; i++)
                {
                    var friendDictionary = resultList[i] as Dictionary<string, object>;
                    var facebookId = (string)friendDictionary["id"];

                    // Names are cached in FacebookModule here, before the server reply, because
                    // the later parsing step asks FacebookModule for the player with empty names.
                    MonoSingleton<FacebookModule>.Instance.CacheFacebookPlayer(facebookId, (string)friendDictionary["first_name"], (string)friendDictionary["last_name"]);

                    getUserFriendsRequest.FacebookIdList.Add(facebookId);
                }

                ServerComManager.Instance.Request<GetUserFriendsResponse>(getUserFriendsRequest, serverResponse =>
                {
                    OnGetUserFriendsResponse(serverResponse);
                });
            }
        }
    }

    private void OnGetUserFriendsResponse(GetUserFriendsResponse aServerResponse)
    {
        if (!aServerResponse.IsSuccess)
        {
            RaiseUserFacebookFriendsFetched(EFriendErrorCode.FriendNotFetched);
            return;
        }

        // A transport success still needs the Success status code; any other status reports
        // FriendNotFetched and leaves the lists untouched.
        switch (aServerResponse.StatusCode)
        {
            case EResponseStatusCode.Success:

                CacheFriendsInformation(aServerResponse.FriendsList);
                RaiseUserFacebookFriendsFetched(EFriendErrorCode.Success);

                break;
            default:
                RaiseUserFacebookFriendsFetched(EFriendErrorCode.FriendNotFetched);
                break;
        }
    }

    /// <summary>
    /// Replaces all three lists from the server reply. Example: entries (FacebookId "f1",
    /// IsFacebookFriend true), (FacebookId "f2", not a friend, UserId 7) and (no FacebookId, UserId
    /// 9) give Facebook list ["f1"], random ids ["7", "9"] and two random player objects.
    /// </summary>
    private void CacheFriendsInformation(List<FriendData> aFriendDataList)
    {
        mFacebookFriendIdList.Clear();
        mRandomFriendIdList.Clear();
        mRandomFriendList.Clear();

        for (int i = 0, count = aFriendDataList.Count; i < count; i++)
        {
            FriendData friendData = aFriendDataList[i];
            if (!string.IsNullOrEmpty(friendData.FacebookId))
            {
                FacebookPlayer friendOnFacebook = ParseFriendDataToFacebookPlayer(friendData);
                if (friendData.IsFacebookFriend)
                {
                    mFacebookFriendIdList.Add(friendOnFacebook.FacebookUniqueId);
                }
                else
                {
                    // Non-friend Facebook players take their names from the server data, while
                    // Facebook friends keep the names FacebookModule holds.
                    friendOnFacebook.SetName(friendData.FirstName, friendData.LastName);
                    mRandomFriendIdList.Add(friendOnFacebook.UniqueId.ToString());
                    mRandomFriendList.Add(friendOnFacebook);
                }
            }
            else
            {
                EmailPlayer friendOnRandom = ParseFriendDataToRandomPlayer(friendData);
                mRandomFriendIdList.Add(friendOnRandom.UniqueId.ToString());
                mRandomFriendList.Add(friendOnRandom);
            }
        }
    }

    private FacebookPlayer ParseFriendDataToFacebookPlayer(FriendData aFriendData)
    {
        // Gets FacebookModule's player for this id with empty names and copies the server's id,
        // experience, last authentication and friend flag onto it.
        FacebookPlayer Result = FacebookModule.Instance.CacheFacebookPlayer(aFriendData.FacebookId, string.Empty, string.Empty);
        Result.UniqueId = aFriendData.UserId;
        Result.Experience = aFriendData.Experience;
        Result.LastAuthentication = aFriendData.LastAuthentication;

        Result.IsFacebookFriend = aFriendData.IsFacebookFriend;

        return Result;
    }

    /// <summary>
    /// Builds a new EmailPlayer from server data; if neither a first name nor an email is present
    /// the name is left unset.
    /// </summary>
    private EmailPlayer ParseFriendDataToRandomPlayer(FriendData aFriendData)
    {
        EmailPlayer playerData = new EmailPlayer();
        playerData.UniqueId = aFriendData.UserId;
        playerData.Experience = aFriendData.Experience;
        playerData.LastAuthentication = aFriendData.LastAuthentication;

        if (!string.IsNullOrEmpty(aFriendData.FirstName))
        {
            playerData.SetName(aFriendData.FirstName, aFriendData.LastName);
        }
        else if (!string.IsNullOrEmpty(aFriendData.Email))
        {
            // The name is the text before whichever of the first "." or "@" comes earlier; with
            // "." at index 2 and "@" at index 8, the first 2 characters are used.
            var pointPosition = aFriendData.Email.IndexOf(".");
            var emailPosition = aFriendData.Email.IndexOf("@");
            var playerFirstName = aFriendData.Email.Substring(0, System.Math.Min(pointPosition, emailPosition));
            playerData.SetName(playerFirstName, string.Empty);
        }

        return playerData;
    }

    /// <summary>
    /// Does nothing when no handler is subscribed.
    /// </summary>
    private void RaiseUserFacebookFriendsFetched(EFriendErrorCode aErrorCode)
    {
        if (OnUserFacebookFriendsFetched != null)
        {
            OnUserFacebookFriendsFetched(aErrorCode);
        }
    }

    public event System.Action<EFriendErrorCode> OnPlayerFollowed;

    /// <summary>
    /// Sends the follow request and logs the BI event at once, without waiting for the reply; the
    /// result arrives through OnPlayerFollowed, and the local friend lists are not changed here.
    /// </summary>
    public void FollowPlayer(string aUserId)
    {
        var request = new FollowPlayerRequest();
        request.PlayerId = aUserId.ToString();

        ServerComManager.Instance.Request<FollowPlayerResponse>(request, OnFollowPlayerResponse);

        var extension = VELNOROHandler.GetSharedExtensionData();
        MonoSingleton<AdModule>.Instance.PellaNoBI.LogEvent(EGHBIEvent.RandomFriend, EGHBIString.RandomFriendAdd, request.PlayerId, SlingoScreenManager.Instance.CurrentGameScreen.ToString(), extension);
    }

    /// <summary>
    /// Copies aPlayer's ids and stats onto FacebookModule's cached player for the same Facebook id,
    /// then files it by the cached player's IsFacebookFriend flag. Ids are not checked for
    /// duplicates, so adding the same player twice lists it twice.
    /// </summary>
    public void AddRandomFacebookPlayer(FacebookPlayer aPlayer)
    {
        var facebookModule = MonoSingleton<FacebookModule>.Instance;

        FacebookPlayer friendOnFacebook = facebookModule.CacheFacebookPlayer(aPlayer.FacebookUniqueId, string.Empty, string.Empty);
        friendOnFacebook.UniqueId = aPlayer.UniqueId;
        friendOnFacebook.Experience = aPlayer.Experience;
        friendOnFacebook.LastAuthentication = aPlayer.LastAuthentication;

        if (friendOnFacebook.IsFacebookFriend)
        {
            mFacebookFriendIdList.Add(friendOnFacebook.FacebookUniqueId);
        }
        else
        {
            mRandomFriendIdList.Add(friendOnFacebook.UniqueId.ToString());
            mRandomFriendList.Add(friendOnFacebook);
        }
    }

    /// <summary>
    /// Adds an EmailPlayer with the given id and experience to the random lists, again without a
    /// duplicate check.
    /// </summary>
    public void AddRandomPlayerToFriendList(string aName, long aId, int aXP)
    {
        EmailPlayer friendOnRandom = new EmailPlayer();
        friendOnRandom.UniqueId = aId;
        friendOnRandom.Experience = aXP;

        // Only a name containing both "." and "@" is cut; for "a.b@c" the positions are 1 and 3,
        // so the name becomes "a", while a name missing either character is used whole.
        int periodPos = aName.IndexOf(".");
        int atPos = aName.IndexOf("@");
        if (periodPos == -1 || atPos == -1)
        {
            friendOnRandom.SetName(aName, string.Empty);
        }
        else
        {
            friendOnRandom.SetName(aName.Substring(0, System.Math.Min(periodPos, atPos)), string.Empty);
        }

        mRandomFriendIdList.Add(friendOnRandom.UniqueId.ToString());
        mRandomFriendList.Add(friendOnRandom);
    }

    /// <summary>
    /// A player in the Facebook list is removed from it by Facebook id; any other player is removed
    /// from the random lists by server user id.
    /// </summary>
    public void RemoveRandomFacebookPlayer(FacebookPlayer aPlayer)
    {
        if (mFacebookFriendIdList.Contains(aPlayer.FacebookUniqueId))
        {
            mFacebookFriendIdList.Remove(aPlayer.FacebookUniqueId);
        }
        else
        {
            RemoveRandomEmailPlayer(aPlayer.UniqueId);
        }
    }

    /// <summary>
    /// List.Remove drops only the first match in each list; when no player object has this id, Find
    /// returns null and that Remove call changes nothing.
    /// </summary>
    public void RemoveRandomEmailPlayer(long aId)
    {
        mRandomFriendIdList.Remove(aId.ToString());
        mRandomFriendList.Remove(mRandomFriendList.Find(x => x.UniqueId == aId));
    }

    private void OnFollowPlayerResponse(FollowPlayerResponse aServerResponse)
    {
        if (!aServerResponse.IsSuccess)
        {
            RaisePlayerFollowed(EFriendErrorCode.FriendNotFollowed);
        }
        else
        {
            RaisePlayerFollowed(EFriendErrorCode.Success);
        }
    }

    private void RaisePlayerFollowed(EFriendErrorCode aErrorCode)
    {
        if (OnPlayerFollowed != null)
        {
            OnPlayerFollowed(aErrorCode);
        }
    }

    public event System.Action<EFriendErrorCode> OnPlayerUnfollowed;

    /// <summary>
    /// Mirrors FollowPlayer: request and BI event go out together, and the reply is reported
    /// through OnPlayerUnfollowed.
    /// </summary>
    public void UnfollowPlayer(string aUserId)
    {
        var request = new UnfollowPlayerRequest();
        request.PlayerId = aUserId.ToString();

        ServerComManager.Instance.Request<UnfollowPlayerResponse>(request, OnUnfollowPlayerResponse);

        var extension = VELNOROHandler.GetSharedExtensionData();
        MonoSingleton<AdModule>.Instance.PellaNoBI.LogEvent(EGHBIEvent.RandomFriend, EGHBIString.RandomFriendRemove, request.PlayerId, SlingoScreenManager.Instance.CurrentGameScreen.ToString(), extension);

    }

    private void OnUnfollowPlayerResponse(UnfollowPlayerResponse aServerResponse)
    {
        if (!aServerResponse.IsSuccess)
        {
            RaisePlayerUnfollowed(EFriendErrorCode.FriendNotFollowed);
        }
        else
        {
            RaisePlayerUnfollowed(EFriendErrorCode.Success);
        }
    }

    private void RaisePlayerUnfollowed(EFriendErrorCode aErrorCode)
    {
        if (OnPlayerUnfollowed != null)
        {
            OnPlayerUnfollowed(aErrorCode);
        }
    }

    public bool IsFacebookFriend(string aFacebookPlayerId)
    {
        return mFacebookFriendIdList.Contains(aFacebookPlayerId);
    }

    /// <summary>
    /// Checks only the random friend ids, so a Facebook friend returns false here.
    /// </summary>
    public bool IsFriend(string aUniquePlayerId)
    {
        return mRandomFriendIdList.Contains(aUniquePlayerId);
    }

    public FacebookPlayer GetFacebookFriendById(string aFacebookPlayerId)
    {
        if (!IsFacebookFriend(aFacebookPlayerId))
        {
            return null;
        }

        // Returns FacebookModule's player for the id, asked for with empty names.
        return FacebookModule.Instance.CacheFacebookPlayer(aFacebookPlayerId, string.Empty, string.Empty);
    }

    /// <summary>
    /// Returns null unless the id is in the random id list, then prefers the stored player object
    /// with a matching user id, and otherwise asks FacebookModule for a player using the same id
    /// string.
    /// </summary>
    public AbstractPlayer GetRandomFriendById(string aPlayerId)
    {
        if (!IsFriend(aPlayerId))
        {
            return null;
        }

        AbstractPlayer friend = mRandomFriendList.Find(x => x.UniqueId.ToString() == aPlayerId);
        if (friend == null)
        {
            friend = FacebookModule.Instance.CacheFacebookPlayer(aPlayerId, string.Empty, string.Empty);
        }

        return friend;
    }
}
