using System;
using System.Text.Json.Nodes;
using UnityEngine;

/// <summary>
/// The Facebook log-in button; it tells its listeners when the player logs in or out and when the
/// player's name arrives.
/// </summary>
public class FacebookLoginButton : MonoBehaviour
{
    public event Action OnFacebookLoginSuccess = delegate { };
    public event Action OnFacebookLogoutSuccess = delegate { };
    public event Action OnFacebookFetchNameSuccess = delegate { };

    // NGUI click: logs out when logged in, else logs in.
    private void OnClick()
    {
        if (FB.IsLoggedIn)
        {
            FB.Logout();
            UnityService<PersistentManager>.Instance.Players.RevertActivePlayerName();
            OnFacebookLogoutSuccess();
        }
        else
        {
            FB.Login("public_profile", OnLoginCompleted);
        }
    }

    private void OnLoginCompleted(FBResult result)
    {
        if (result.Error != null)
        {
            return;
        }
        OnFacebookLoginSuccess();
        FB.API("/me?fields=name", OnFetchNameCompleted);
    }

    // The active player takes the account's name.
    private void OnFetchNameCompleted(FBResult result)
    {
        if (result.Error != null)
        {
            return;
        }
        UnityService<PersistentManager>.Instance.Players.SetActivePlayerName((string)JsonNode.Parse(result.Text)["name"]);
        OnFacebookFetchNameSuccess();
    }
}
