using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The game's wrapper over the Facebook SDK (FB): the player's sign-in, profile, app friends and
/// invites. LoginStateChanged is raised when the player logs in or out.
/// </summary>
public class FacebookManager : MonoBehaviour
{
    public static FacebookManager Instance;

    public bool IsLoggedIn { get; private set; }
    public bool InLoginProgress { get; private set; }
    public string UserId { get; private set; }
    public string AccessToken { get; private set; }

    public event EventHandler LoginStateChanged;

    void Awake()
    {
        Instance = this;
        IsLoggedIn = false;
        InLoginProgress = false;
    }

    /// <summary>
    /// Succeeds only when FB has a user signed in on the device; otherwise the login is refused
    /// and the state stays as it was.
    /// </summary>
    public void Login(Action onSuccess = null, Action onFail = null)
    {
        InLoginProgress = true;
        if (FB.IsLoggedIn)
        {
            UserId = FB.UserId;
            AccessToken = FB.AccessToken;
            IsLoggedIn = true;
            InLoginProgress = false;
            OnLoginStateChanged();
            if (onSuccess != null)
                onSuccess();
        }
        else
        {
            InLoginProgress = false;
            if (onFail != null)
                onFail();
        }
    }

    public void Logout()
    {
        IsLoggedIn = false;
        UserId = null;
        AccessToken = null;
        OnLoginStateChanged();
    }

    void OnLoginStateChanged()
    {
        if (LoginStateChanged != null)
            LoginStateChanged(this, EventArgs.Empty);
    }

    /// <summary>
    /// The signed-in player; FB gives no picture, so it is empty.
    /// </summary>
    public void GetMe(Action<FacebookUser> callback)
    {
        if (!IsLoggedIn)
            return;

        FacebookUser user = new FacebookUser();
        user.FacebookId = long.Parse(UserId);
        user.Name = FB.UserName;
        user.Picture = string.Empty;
        callback(user);
    }

    /// <summary>
    /// Ids of the player's friends who play the game.
    /// </summary>
    public void GetAppFriends(Action<List<long>> onResult, Action onFail)
    {
        if (!IsLoggedIn)
        {
            if (onFail != null)
                onFail();
            return;
        }
        onResult(FB.Friends.ConvertAll(long.Parse));
    }

    /// <summary>
    /// Sends an app request; the friends it went to count towards the invites.
    /// </summary>
    public void InviteFriends(Action onDone = null, string message = "")
    {
        if (!IsLoggedIn)
            return;

        FB.AppRequest(message, count => FriendsInvited(count, onDone));
    }

    /// <summary>
    /// Counts invited friends towards the skin that 3 invites unlock.
    /// </summary>
    void FriendsInvited(int count, Action onDone)
    {
        SPlayerPrefs.SetInt("invited_friends_count", SPlayerPrefs.GetInt("invited_friends_count", 0) + count);
        SPlayerPrefs.Save();
        ShopManager.main.UpdateFriendsCount();
        if (onDone != null)
            onDone();
    }
}
