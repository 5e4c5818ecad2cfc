using System;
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
}
