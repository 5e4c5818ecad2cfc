using System;
using System.Collections.Generic;
using UnityEngine;

public class DeepLinkListener : UnityService<DeepLinkListener>
{

    private DeepLinkAction _action = new DeepLinkAction();
    private Dictionary<string, DeepLinkAction.ActionHandler> _commandToActionMap = new Dictionary<string, DeepLinkAction.ActionHandler>();
    private string _command;
    private List<string> _parameters;
    private bool _inProgress;

    public DeepLinkListener()
    {
    }

    public override void Start()
    {
        RegisterCommandToActionMap();
    }

    public override void OnApplicationUnpause()
    {
        if (!_inProgress)
        {
            FetchDeepLink(true);
        }
    }

    void RegisterCommandToActionMap()
    {
        _commandToActionMap.Clear();
        _commandToActionMap.Add("reward_soft_currency", new DeepLinkAction.ActionHandler(_action.OnRewardSoftCurrency));
    }

    public void FetchDeepLink(bool forceInitFB = false)
    {
        _inProgress = true;

        if (!FB.IsInitialized || forceInitFB)
        {
            if (forceInitFB)
                FB.ResetInitFlag();

            FB.Init(OnFBInitComplete);
        }
        else
        {
            OnFBInitComplete();
        }
    }

    void OnFBInitComplete()
    {
        FB.GetDeepLink(OnFetchDeepLinkCompleted);
    }

    void OnFetchDeepLinkCompleted(FBResult result)
    {

        _inProgress = false;
        var deepLink = GetDeepLink(result);

        ParseDeepLink(deepLink);

        DeepLinkAction.ActionHandler handler;
        if (!String.IsNullOrEmpty(_command) && _commandToActionMap != null && _commandToActionMap.TryGetValue(_command, out handler))
        {
            if (handler != null)
                handler(_parameters);
        }
    }

    string GetDeepLink(FBResult result)
    {
        if (result == null)
        {
            return null;
        }

        if (!String.IsNullOrEmpty(result.Error))
        {
            return null;
        }

        return result != null ? result.Text : null;
    }

    void ParseDeepLink(string deepLink)
    {
        _command = null;
        _parameters = null;

        if (String.IsNullOrEmpty(deepLink))
            return;

        #if UNITY_IOS
            ParseDeepLinkIOS(deepLink);
        #elif UNITY_ANDROID
            ParseDeepLinkAndroid(deepLink);
        #endif
    }

    void ParseDeepLinkIOS(string deepLink)
    {
        var idxStart = deepLink.IndexOf("://");
        var idxEnd = deepLink.IndexOf("?");

        if (idxStart < 0 || idxEnd < 0)
        {
            return;
        }

        idxStart += 3;

        string linkPath = null;
        try
        {
            linkPath = deepLink.Substring(idxStart, idxEnd - idxStart);
        }
        catch (Exception)
        {
            return;
        }

        linkPath.ParseDeepLink('/', out _command, out _parameters);
    }

    void ParseDeepLinkAndroid(string deepLink)
    {
        ParseDeepLinkIOS(deepLink);
    }
}
