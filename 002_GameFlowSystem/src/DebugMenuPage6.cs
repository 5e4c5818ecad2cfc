/*
 * Drives a debug page for push-notification testing and three cheat groups: stashboard status,
 * game config and request errors. On open it subscribes to device-token updates, shows the current
 * token, then hides every cheat slider and value display. The slider and arrow handlers write to
 * Cheats and then call an Update method that shows or hides the dependent controls. When a group's
 * switch is off, its Update method also sets the matching Cheats field back to the live value or
 * to None/false. The mock and show buttons fake notification events for the logged-in user, either
 * through MenuBadgeManager triggers or by feeding a hand-built payload to its dispatcher.
 */
using System.Collections.Generic;
using System.Text;
using UnityEngine;

class DebugMenuPage6 : DebugMenuPageBase
{
    /// <summary>
    /// Alert texts placed in the payloads that the show handlers below build.
    /// </summary>
    const string kInviteMessage = "You received an invitation!";
    const string kTurnMessage = "It is now your turn to play!";
    const string kJoinMessage = "Someone joined you for a ranked match!";
    
    public UILabel TokenTitleLabel;
	public UILabel TokenValueLabel;
    public UIInitSlider StashboardDebugSlider;
    public UIValue   StashboardServerStatusValue;
    public UIInitSlider GameConfigDebugSlider;
    public UIInitSlider GameConfigValidateIAPSlider;
    public UIInitSlider RequestDebugSlider;
    public UIValue   RequestErrorValue;
    public UIInitSlider RequestFailToVerifyPurchaseSlider;

	/// <summary>
	/// Turns raw token bytes into the hex string that FormatToken lays out on three lines.
	/// </summary>
	DeviceTokenConverter tokenConverter = new DeviceTokenConverter();
	
	#region Debug menu
	
    /// <summary>
    /// Subscribes to token updates on open, once however often the page is reopened.
    /// </summary>
    public override void OnOpen()
    {
		PNService pnService = UnityService<PNService>.Instance;
		pnService.OnDeviceTokenReceived -= OnTokenReceived;
		pnService.OnDeviceTokenReceived += OnTokenReceived;
		
		// A null or empty token shows "No token found." until OnTokenReceived replaces it.
		TokenValueLabel.text = FormatToken( pnService.GetToken());

        // Stashboard
        StashboardDebugSlider.gameObject.SetActive(false);
        StashboardServerStatusValue.Deactivate();

        // Game Config
        GameConfigDebugSlider.gameObject.SetActive(false);
        GameConfigValidateIAPSlider.gameObject.SetActive(false);

        // Request
        RequestDebugSlider.gameObject.SetActive(false);
        RequestErrorValue.Deactivate();
        RequestFailToVerifyPurchaseSlider.gameObject.SetActive(false);
	}

    #region Stashboard 

    /// <summary>
    /// With the switch on, shows the overridden status; with it off, copies the live stashboard
    /// status into the cheat, so the next enable starts from the real value.
    /// </summary>
    void UpdateStashboardServerStatusValue()
    {
        if (Cheats.EnableStashboardDebug)
        {
            StashboardServerStatusValue.Activate();
            StashboardServerStatusValue.SetValue(Cheats.StashboardServerStatus.ToString());
        }
        else
        {
            Cheats.StashboardServerStatus = WWWStashboard.ServerCurrentStatus;
            StashboardServerStatusValue.Deactivate();
        }
    }

    #endregion

    #region Game Config

    void UpdateGameConfigRelatedItems()
    {
        UpdateGameConfigValidateIAPSlider();
    }

    /// <summary>
    /// The off branch re-initialises the slider from the config's real answer before hiding it, so
    /// when it is shown again it matches the live setting.
    /// </summary>
    void UpdateGameConfigValidateIAPSlider()
    {
        if (Cheats.EnableGameConfigDebug)
        {
            GameConfigValidateIAPSlider.gameObject.SetActive(true);
        }
        else
        {
            Cheats.GameConfigValidateIAP = ConfigPattern<GameConfig, UnityGameConfig>.Instance.CanValidateIAP();
            GameConfigValidateIAPSlider.InitSliderValue(Cheats.GameConfigValidateIAP ? 1.0f : 0.0f);
            GameConfigValidateIAPSlider.gameObject.SetActive(false);
        }
    }

    #endregion

    #region Request

    void UpdateRequestDebugRelatedItems()
    {
        UpdateRequestErrorValue();
        UpdateRequestFailToVerifyPurchaseSlider();
    }

    /// <summary>
    /// Off sets the forced error back to None; on shows the code currently forced.
    /// </summary>
    void UpdateRequestErrorValue()
    {
        if (Cheats.EnableRequestDebug)
        {
            RequestErrorValue.Activate();
            RequestErrorValue.SetValue(Cheats.RequestError.ToString());
        }
        else
        {
            Cheats.RequestError = RequestErrorCode.None;
            RequestErrorValue.Deactivate();
        }
    }

    /// <summary>
    /// Off clears the forced verification failure and sets the slider to match it before hiding.
    /// </summary>
    void UpdateRequestFailToVerifyPurchaseSlider()
    {
        if (Cheats.EnableRequestDebug)
        {
            RequestFailToVerifyPurchaseSlider.gameObject.SetActive(true);
        }
        else
        {
            Cheats.RequestFailToVerifyPurchase = false;
            RequestFailToVerifyPurchaseSlider.InitSliderValue(Cheats.RequestFailToVerifyPurchase ? 1.0f : 0.0f);
            RequestFailToVerifyPurchaseSlider.gameObject.SetActive(false);
        }
    }

    #endregion

	/// <summary>
	/// Subscribed in OnOpen; refreshes the label each time the notification service reports a
	/// token.
	/// </summary>
	void OnTokenReceived(byte[] token)
	{
		TokenValueLabel.text = FormatToken(token);
	}

	/// <summary>
	/// Each mock handler passes the logged-in user id and an empty string to a MenuBadgeManager
	/// trigger.
	/// </summary>
	public void OnMockInviteClicked()
	{
        string userId = WWWCache.Instance.LoginUserId;
		UnityService<MenuBadgeManager>.Instance.TriggerOVOInvite(userId, string.Empty);
	}
	
	public void OnMockTurnClicked()
	{
        string userId = WWWCache.Instance.LoginUserId;
		UnityService<MenuBadgeManager>.Instance.TriggerOVONextTurn(userId, string.Empty);
	}

	public void OnMockRankedCompleteClicked()
	{
        string userId = WWWCache.Instance.LoginUserId;
		UnityService<MenuBadgeManager>.Instance.TriggerOVORankedComplete(userId, string.Empty);
	}

	public void OnMockFriendlyCompleteClicked()
	{
		// The friendly variant takes a third argument, passed as 0.
		UnityService<MenuBadgeManager>.Instance.TriggerOVOFriendlyComplete(WWWCache.Instance.LoginUserId, string.Empty, 0);
	}

	/// <summary>
	/// Forwards the raw response body of a finished REST request to FeedbackManager as
	/// push-notification feedback.
	/// </summary>
	public void OnRequestCompleted (RequestResult result, IRESTRequest request)
	{
		UnityService<FeedbackManager>.Instance.AddPushNotificationFeedback(request.GetResponseBodyString());
	}
	
	/// <summary>
	/// Builds the key/value map a push payload would carry and hands it to the dispatcher, with the
	/// logged-in user as opponent, so in-game handling runs without a real notification; this one
	/// sends no version key.
	/// </summary>
	public void OnShowInviteClicked()
	{
		string userId = WWWCache.Instance.LoginUserId;
		Dictionary<string, object> data = new Dictionary<string, object>();
		data.Add("event", "ovo");
		data.Add("opponentID", userId);
		data.Add("alert", kInviteMessage);
		data.Add("action", "invite");
		UnityService<MenuBadgeManager>.Instance.Dispatcher.Parse(data);
	}
	

	public void OnShowTurnClicked()
	{
		string userId = WWWCache.Instance.LoginUserId;
		Dictionary<string, object> data = new Dictionary<string, object>();
		data.Add("event", "ovo");
		data.Add("opponentID", userId);
		data.Add("alert", kTurnMessage);
		data.Add("action", "nextTurn");
		data.Add("version", "1.0");
		UnityService<MenuBadgeManager>.Instance.Dispatcher.Parse(data);
	}	


	/// <summary>
	/// The ranked-complete payload uses the join message as its alert.
	/// </summary>
	public void OnShowRankedCompleteClicked()
	{
		string userId = WWWCache.Instance.LoginUserId;
		Dictionary<string, object> data = new Dictionary<string, object>();
		data.Add("event", "ovo");
		data.Add("opponentID", userId);
		data.Add("alert", kJoinMessage);
		data.Add("action", "finishRanked");
		data.Add("version", "1.0");
		UnityService<MenuBadgeManager>.Instance.Dispatcher.Parse(data);
	}
	
	
	/// <summary>
	/// Carries no alert; instead it sends ignoreMsg "1" and score "0" as strings.
	/// </summary>
	public void OnShowFriendlyCompleteClicked()
	{
		string userId = WWWCache.Instance.LoginUserId;
		Dictionary<string, object> data = new Dictionary<string, object>();
		data.Add("event", "ovo");
		data.Add("opponentID", userId);
		data.Add("ignoreMsg", "1");
		data.Add("score", "0");
		data.Add("action", "finishFriendly");
		data.Add("version", "1.0");
		UnityService<MenuBadgeManager>.Instance.Dispatcher.Parse(data);
	}
	
	
	public void OnDoRegister()
	{
		// force registration
		if(UnityService<PNService>.Instance.IsRegistered)
		{
		}
		
		// Registration runs whatever IsRegistered reports, after the service is told it should
		// register.
		UnityService<PNService>.Instance.ShouldRegisterForNotifications = true;
		UnityService<PNService>.Instance.Register();
	}
	
	/// <summary>
	/// Splits the hex token over three lines of 46, 46 and 48 characters; a shorter token is padded
	/// with spaces, a longer one shows its first 140 characters.
	/// </summary>
	string FormatToken(byte[] token)
	{
		if(token == null || token.Length == 0)
		{
			return "No token found.";
		}
		
		// PadRight ensures at least 140 characters, so the three Substring calls below (0–45,
		// 46–91, 92–139) never read past the end.
		string hexToken = tokenConverter.Convert(token).PadRight(140);
		
		StringBuilder builder = new StringBuilder();
		builder.Append( hexToken.Substring(0,46));
		builder.Append("\n");
		builder.Append( hexToken.Substring(46,46));
		builder.Append("\n");
		builder.Append( hexToken.Substring(92,48));
		
		return builder.ToString();
	}

    void OnStashboardDebugChanged(float sliderValue)
    {
        // Any nonzero slider value enables the override; the status display refreshes at once.
        Cheats.EnableStashboardDebug = (sliderValue != 0.0f);
        UpdateStashboardServerStatusValue();
    }

    void OnPrevStashboardServerStatus()
    {
        // Cycles status values 0 to 3: back from 0 wraps to 3.
        int prevIndex = GetPrevIndex((int)Cheats.StashboardServerStatus, 4, 0);

        Cheats.StashboardServerStatus = (ServerStatus)prevIndex;
        UpdateStashboardServerStatusValue();
    }

    void OnNextStashboardServerStatus()
    {
        // Forward from 3 wraps to 0.
        int nextIndex = GetNextIndex((int)Cheats.StashboardServerStatus, 4, 0);

        Cheats.StashboardServerStatus = (ServerStatus)nextIndex;
        UpdateStashboardServerStatusValue();
    }


    void OnGameConfigDebugChanged(float sliderValue)
    {
        // Only the ValidateIAP slider depends on this switch.
        Cheats.EnableGameConfigDebug = (sliderValue != 0.0f);
        UpdateGameConfigRelatedItems();
    }

    void OnGameConfigValidateIAPChanged(float sliderValue)
    {
        // Stores the override without refreshing any display.
        Cheats.GameConfigValidateIAP = (sliderValue != 0.0f);
    }


    void OnRequestDebugChanged(float sliderValue)
    {
        Cheats.EnableRequestDebug = (sliderValue != 0.0f);
        UpdateRequestDebugRelatedItems();
    }

    void OnPrevRequestError()
    {
        // Cycles error codes 1 to 26: a code below 1 goes to 1, and back from 1 wraps to 26.
        int prevIndex = GetPrevIndex((int)Cheats.RequestError, 27, 1);

        Cheats.RequestError = (RequestErrorCode)prevIndex;
        UpdateRequestErrorValue();
    }

    void OnNextRequestError()
    {
        // Forward from 26, or from anything below 1, lands on 1.
        int nextIndex = GetNextIndex((int)Cheats.RequestError, 27, 1);

        Cheats.RequestError = (RequestErrorCode)nextIndex;
        UpdateRequestErrorValue();
    }

    void OnRequestFailToVerifyPurchaseChanged(float sliderValue)
    {
        Cheats.RequestFailToVerifyPurchase = (sliderValue != 0.0f);
    }
    #endregion
}
