/*
 * A scene-persistent MonoBehaviour singleton that wraps the Helpshift SDK. Each public call first
 * passes through CheckInstall, which installs the SDK lazily from HelpshiftConfig's install
 * config. Opening an FAQ or conversation screen stops the menu music through SessionBegan. The
 * session-ended callback, routed through CallbackGameObject, resumes the music and raises
 * OnHelpshiftSessionEnded. Device-token registration is delegated to CallbackGameObject, while
 * unregistering goes straight to the SDK.
 */
using System.Collections.Generic;
using UnityEngine;
using System;
using Helpshift;

public class HelpshiftManager : MonoBehaviour
{
    public HelpshiftManager()
    {
    }

    private static HelpshiftManager _instance = null;
    /// <summary>
    /// Null until an Awake has run; the Awake of a later HelpshiftManager replaces it.
    /// </summary>
    public static HelpshiftManager Instance
    {
        get
        {
            return _instance;
        }
    }

    /// <summary>
    /// The config key the show methods use to tell the SDK when the contact-us option appears.
    /// </summary>
    private const string kConfigEnableContactUs = "enableContactUs";

    public enum ContactUs
    {
        Always,
        Never,
        AfterViewingFAQ,
    }

    /// <summary>
    /// RegisterDeviceToken dereferences this, so it must be assigned before push notifications are
    /// requested.
    /// </summary>
    public BaseHelpshiftGameObject CallbackGameObject;
    private Helpshift.HelpshiftSdk _support;
    public Helpshift.HelpshiftSdk Support { get { return _support; } }
    /// <summary>
    /// Set only after Install succeeds; while it is false, each public call tries to install again.
    /// </summary>
    private bool _installed = false;




    public void Awake()
    {
        _instance = this;

        // Keeps the object alive across scene loads so Instance stays valid.
        UnityEngine.Object.DontDestroyOnLoad(this);
    }

    public void LeaveBreadCrumb(string message, params object[] formatParams)
    {
        if (!CheckInstall())
        {
            return;
        }

        // With no format arguments the message is passed as is, so braces in a plain message are
        // not treated as placeholders. Example: ("Purchased {0} {1}", "2", "pack") leaves
        // "Purchased 2 pack".
        if (formatParams.Length > 0)
        {
            _support.leaveBreadCrumb(string.Format(message, formatParams));
        }
        else
        {
            _support.leaveBreadCrumb(message);
        }
    }

    public void ClearBreadCrumbs()
    {
        if (!CheckInstall())
        {
            return;
        }

        _support.clearBreadCrumbs();
    }

    public void ShowSingleFAQ(string faqId, ContactUs contactUs)
    {
        if (!CheckInstall())
        {
            return;
        }

        var config = new Dictionary<string, System.Object>();

        // Converts the enum to the SDK's string values. A value outside the three cases leaves the
        // config empty.
        switch (contactUs)
        {
            case ContactUs.Always:
                config[kConfigEnableContactUs] = "always";
                break;
            case ContactUs.Never:
                config[kConfigEnableContactUs] = "never";
                break;
            case ContactUs.AfterViewingFAQ:
                config[kConfigEnableContactUs] = "after_viewing_faqs";
                break;

        }

        // The music is stopped before the SDK screen opens;
        // InternalTriggerHelpshiftSessionEndedCallbacks resumes it when the session ends.
        this.SessionBegan();
        _support.showSingleFAQ(faqId, config);
    }

    public void ShowFAQSection(string sectionId, ContactUs contactUs)
    {
        if (!CheckInstall())
        {
            return;
        }

        var config = new Dictionary<string, System.Object>();

        switch (contactUs)
        {
            case ContactUs.Always:
                config[kConfigEnableContactUs] = "always";
                break;
            case ContactUs.Never:
                config[kConfigEnableContactUs] = "never";
                break;
            case ContactUs.AfterViewingFAQ:
                config[kConfigEnableContactUs] = "after_viewing_faqs";
                break;
        }

        this.SessionBegan();
        _support.showFAQSection(sectionId, config);
    }

    public void ShowFAQs(ContactUs contactUs)
    {
        if (!CheckInstall())
        {
            return;
        }

        var config = new Dictionary<string, System.Object>();

        switch (contactUs)
        {
            case ContactUs.Always:
                config[kConfigEnableContactUs] = "always";
                break;
            case ContactUs.Never:
                config[kConfigEnableContactUs] = "never";
                break;
            case ContactUs.AfterViewingFAQ:
                config[kConfigEnableContactUs] = "after_viewing_faqs";
                break;
        }

        this.SessionBegan();
        _support.showFAQs(config);
    }

    public void SetUserIdentifier(string userId)
    {
        if (!CheckInstall())
        {
            return;
        }

        _support.setUserIdentifier(userId);
    }

    public void SetNameAndEmail(string name, string email)
    {
        if (!CheckInstall())
        {
            return;
        }

        _support.setNameAndEmail(name, email);
    }

    public void RegisterDeviceToken()
    {
        if (!CheckInstall())
        {
            return;
        }

        CallbackGameObject.RegisterDeviceToken();
    }

    public void UnregisterDeviceToken()
    {
        if (!CheckInstall())
        {
            return;
        }

        // Unregistering is done by registering an empty token.
        _support.registerDeviceToken(string.Empty);
    }

    public void HandlePushNotification(string issueId)
    {
        if (!CheckInstall())
        {
            return;
        }

        _support.handlePushNotification(issueId);
    }

    public void ShowConversation(string userId, string name, string email, bool withPushNotifications)
    {
        if (!CheckInstall())
        {
            return;
        }

        // The user identity is set before the conversation opens, and the push token is registered
        // or cleared according to withPushNotifications.
        this.SetUserIdentifier(userId);
        this.SetNameAndEmail(name, email);

        var config = new Dictionary<string, System.Object>();

        if (withPushNotifications)
        {
            this.RegisterDeviceToken();
        }
        else
        {
            this.UnregisterDeviceToken();
        }

        this.SessionBegan();
        _support.showConversation(config);
    }

    public int GetNotificationCount(bool isAsync)
    {
        if (!CheckInstall())
        {
            return -1;
        }

        return _support.getNotificationCount(isAsync);
    }

    /// <summary>
    /// Both events start with an empty handler, so they can be raised without a null check.
    /// </summary>
    public event Action<int> OnNotificationCountUpdate = (_) => { };
    public event Action OnHelpshiftSessionEnded = () => { };

    public void InternalTriggerAsyncNotificationCountCallbacks(int count)
    {
        OnNotificationCountUpdate(count);
    }

    public void InternalTriggerHelpshiftSessionEndedCallbacks()
    {
        // Resumes the "MenuMusic" sound stopped in SessionBegan, passing "Menu" as its second
        // argument, when a SoundController exists.
        if (SoundController.Instance != null)
        {
            SoundController.Instance.ResumeSound("MenuMusic", "Menu");
        }

        OnHelpshiftSessionEnded();
    }

    /// <summary>
    /// Installs on first use and returns true in every case, so callers go on to use _support after
    /// this check.
    /// </summary>
    private bool CheckInstall()
    {
        if (!_installed)
        {
            Install();
        }

        return true;
    }

    private void Install()
    {
        // A null config leaves _installed false, so the next call retries. Otherwise the config
        // must hold "unityGameObject", "__hs__apiKey", "__hs__domainName" and "__hs__appId"; a
        // missing key throws from the indexer.
        Dictionary<string, string> config = HelpshiftConfig.Instance.InstallConfig;

        if (config != null)
        {
            Dictionary<string, System.Object> installConfig = new Dictionary<string, System.Object>();
            this._support = HelpshiftSdk.getInstance();
            installConfig.Add("unityGameObject", config["unityGameObject"]);
            _support.install(config["__hs__apiKey"], config["__hs__domainName"], config["__hs__appId"], installConfig);
            // Session delegates are registered after install, which is what lets session-ended
            // callbacks reach the callback object.
            _support.registerSessionDelegates();

            _installed = true;
        }
    }

    private void SessionBegan()
    {
        if (SoundController.Instance != null)
        {
            SoundController.Instance.StopSound("MenuMusic");
        }
    }
}
