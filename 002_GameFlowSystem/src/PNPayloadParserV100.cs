using System;
using System.Collections;
using System.Collections.Generic;

#region Version 1.00
/// <summary>
/// Parser for version 1.00 payloads. Local notifications refresh badge counts and show feedback;
/// remote ones add a badge first.
/// </summary>
public class PNPayloadParserV100 : MenuBadgeManager.PayloadParser
{
	// Selectors
	protected DictionarySelector _categoryPayloadSelector
		= new DictionarySelector("event");

	//////////////////////
	#region Public Interface
	public void Parse(IDictionary data, bool isLocal)
	{
		if (isLocal)
		{
			// Category comes from the "event" key; a missing key yields BadgeCategory.None, which
			// is then used as the BadgeCounts index.
			BadgeCategory cat = ParsePayload(data);
			UnityService<MenuBadgeManager>.Instance.NotifyBadgeCountChanged(
				ParsePayload(data),
				UnityService<MenuBadgeManager>.Instance.BadgeCounts[cat]);

			// Show feedback on foreground.
			ShowFeedback(data);
		}
		else
		{
			// Remote payloads go through the virtual NotifyFromPayload so later payload versions
			// can add steps before feedback.
			NotifyFromPayload(data);
		}
	}
	#endregion // Public Interface

	//////////////////////
	#region Protected Methods

	// Shows adequate feedback based on the received push notification.
	protected void ShowFeedback(IDictionary data)
	{
		// Only one feedback per match id is ever shown: once an id is recorded, later
		// notifications for it return here. Payloads without a match id share the empty-string
		// key, so only the first of them gets through.
		try{
			String strMatchID = data.GetIDictionaryString("matchID", string.Empty);
			String strMessage = GetMessageFromPayload(data);
			if(TickerController.Instance.matchIdList.ContainsKey(strMatchID)){
				return;
			}else{
				TickerController.Instance.matchIdList.Add(strMatchID, strMessage);
			}
		}catch{
			// Any failure while recording the id, including a null payload, is logged and feedback
			// carries on.
			PNLogger.Out.Error("<color=green>Try catch error !! </color>");
		}
		// Still in the process of loading badges
		if (!UnityService<MenuBadgeManager>.Instance.IsReady)
		{
			// Feedback is dropped, not queued, while badges are still loading.
			PNLogger.Out.Error("MenuBadgeManager is not ready yet!");
			return;
		}

		if (data == null)
			return;

		// Parse category, and verb.
		string category = _categoryPayloadSelector.Get(data) as string;
		// Both the category and the action must be strings; any other value type counts as missing
		// and shows nothing.
		string action = GetAction(data);
		if (category == null || action == null)
			return;

		// Check the category.
		// Deduce which type of feedback to show.
		switch (category)
		{
			// Unknown actions and unknown categories fall back to showing the raw alert text.
			case "ovo":
			{
				switch (action)
				{
					case "invite":
						ShowInviteFeedback(data);
						break;
					case "nextTurn":
						ShowMatchNextTurnFeedback(data);
						break;
					case "finishRanked":
						ShowRankedFinishFeedback(data);
						break;
					case "finishFriendly":
						ShowFriendlyFinishFeedback(data);
						break;
					case "rematch":
						ShowRematchFeedback(data);
						break;
					default:
						ShowGenericFeedback(data);
						break;
				}
				break;
			}
			case "rank":
			{
				switch (action)
				{
					case "finishRanked":
						ShowRankedFinishFeedback(data);
						break;
					default:
						ShowGenericFeedback(data);
						break;
				}
				break;
			}
			default:
				ShowGenericFeedback(data);
				break;
		}
	}

	// Returns the version of the payload.
	protected string GetVersion(IDictionary data)
	{
		var selector = new DictionarySelector("version");
		return selector.Get(data) as string;
	}

	// Returns the action of the payload.
	protected string GetAction(IDictionary data)
	{
		var actionSelector = new DictionarySelector("action");
		return actionSelector.Get(data) as string;
	}

	// Returns the match id from the payload.
	protected string GetMatchId(IDictionary data)
	{
		var selector = new DictionarySelector("matchID");
		return selector.Get(data) as string;
	}

	// Retrieves the message inside the payload, if any.
	// Searches every possible path where the message can be at.
	protected string GetMessageFromPayload(IDictionary data)
	{
		// The alert is looked up at the root first, then under "data"; a root "alert" that is not
		// a string gives an empty message without checking "data".
		object message = null;

		// First one at the root.
		if (data.Contains("alert"))
		{
			message = data["alert"] as string;
		}
		// Second one  with "data" paths.
		else
		{
			var messageAlertSelector = new DictionarySelector("data", "alert");
			message = messageAlertSelector.Get(data);
		}

		if (message == null)
		{
			return string.Empty;
		}

		// Non-string values under data/alert are turned into text with ToString.
		return message.ToString();
	}

	// Generic feedback. Show just the notification message as feedback.
	protected void ShowGenericFeedback(IDictionary data)
	{
		string feedbackMessage = GetMessageFromPayload(data);
		// An empty alert shows nothing.
		if (feedbackMessage != null && feedbackMessage.Length > 0)
		{
			UnityService<FeedbackManager>.Instance.AddPushNotificationFeedback(feedbackMessage);
		}
	}

	// Shows the feedback of an invitation.
	protected void ShowInviteFeedback(IDictionary data)
	{
		// Without an opponent id no player info is fetched and no feedback is shown.
		string opponentId = data.GetIDictionaryString("opponentID", string.Empty);
		if (!string.IsNullOrEmpty(opponentId))
		{
			// Fetch player information.
			var daction = new DeferredAction.Action(
				delegate(DeferredAction.ActionResult[] prev_results, DeferredAction.CallbackResult result) {
					// The deferred action receives the object array built in RetrievePlayerInfo,
					// so the fetch request sits at index 0.
					var results = prev_results[0].Value as object[];
					var request = results[0] as FetchPlayerInfoRequest;
					var responsePlayer = request.ResponsePlayer;

					if (responsePlayer != null)
					{
						string message = GetMessageFromPayload(data);
						if (string.IsNullOrEmpty(message))
						{
							UnityService<FeedbackManager>.Instance.AddVersusGameRequestedFeedback(responsePlayer);
						}
						else
						{
							UnityService<FeedbackManager>.Instance.AddVersusGameRequestedFeedback(responsePlayer, message);
						}
					}

					// Finish is called even when no player came back, so the deferred action
					// always completes.
					result.Finish();
				});

			RetrievePlayerInfo(daction, opponentId);
		}
	}

	// Shows the feedback triggered by a match next turn notification.
	protected void ShowMatchNextTurnFeedback(IDictionary data)
	{
		string opponentId = data.GetIDictionaryString("opponentID", string.Empty);
		if (!string.IsNullOrEmpty(opponentId))
		{
			// Fetch player information.
			var daction = new DeferredAction.Action(
				delegate(DeferredAction.ActionResult[] prev_results, DeferredAction.CallbackResult result) {
					var results = prev_results[0].Value as object[];
					var request = results[0] as FetchPlayerInfoRequest;
					var responsePlayer = request.ResponsePlayer;

					if (responsePlayer != null)
					{
						string message = GetMessageFromPayload(data);
						if (string.IsNullOrEmpty(message))
						{
							UnityService<FeedbackManager>.Instance.AddVersusGameYourTurnFeedback(responsePlayer);
						}
						else
						{
							UnityService<FeedbackManager>.Instance.AddVersusGameYourTurnFeedback(responsePlayer, message);
						}
					}

					result.Finish();
				});

			RetrievePlayerInfo(daction, opponentId);
		}
	}

	// Shows the feedback triggered by the ranked match finish notification.
	public void ShowRankedFinishFeedback(IDictionary data)
	{
		string opponentId = data.GetIDictionaryString("opponentID", string.Empty);
		if (!string.IsNullOrEmpty(opponentId))
		{
			// Fetch player information.
			var daction = new DeferredAction.Action(
				delegate(DeferredAction.ActionResult[] prev_results, DeferredAction.CallbackResult result) {
					var results = prev_results[0].Value as object[];
					var request = results[0] as FetchPlayerInfoRequest;
					var responsePlayer = request.ResponsePlayer;

					if (responsePlayer != null)
					{
						string message = GetMessageFromPayload(data);
						if (string.IsNullOrEmpty(message))
						{
							UnityService<FeedbackManager>.Instance.AddRankedMatchCompleteFeedback(responsePlayer);
						}
						else
						{
							UnityService<FeedbackManager>.Instance.AddRankedMatchCompleteFeedback(responsePlayer, message);
						}
					}

					result.Finish();
				});

			RetrievePlayerInfo(daction, opponentId);
		}
	}

	// Shows the feedback triggered by the friendly match finish notification.
	public void ShowFriendlyFinishFeedback(IDictionary data)
	{
		string opponentId = data.GetIDictionaryString("opponentID", string.Empty);
		if (!string.IsNullOrEmpty(opponentId))
		{
			// Fetch player information.
			var daction = new DeferredAction.Action(
				delegate(DeferredAction.ActionResult[] prev_results, DeferredAction.CallbackResult result) {
					var results = prev_results[0].Value as object[];
					var request = results[0] as FetchPlayerInfoRequest;
					var responsePlayer = request.ResponsePlayer;

					// Get Score.
					int? score = GetScore(data);
					if (responsePlayer != null && score.HasValue)
					{
						string message = GetMessageFromPayload(data);
						if (string.IsNullOrEmpty(message))
						{
							UnityService<FeedbackManager>.Instance.AddFriendlyMatchCompleteFeedback(responsePlayer, score.Value);
						}
						else
						{
							UnityService<FeedbackManager>.Instance.AddFriendlyMatchCompleteFeedback(responsePlayer, message);
						}
					}

					result.Finish();
				});

			RetrievePlayerInfo(daction, opponentId);
		}
	}

	// Shows the feedback triggered by the rematch notification.
	public void ShowRematchFeedback(IDictionary data)
	{
		string opponentId = data.GetIDictionaryString("opponentID", string.Empty);
		if (!string.IsNullOrEmpty(opponentId))
		{
			// Fetch player information.
			var daction = new DeferredAction.Action(
				delegate(DeferredAction.ActionResult[] prev_results, DeferredAction.CallbackResult result) {
					var results = prev_results[0].Value as object[];
					var request = results[0] as FetchPlayerInfoRequest;
					var responsePlayer = request.ResponsePlayer;

					if (responsePlayer != null)
					{
						string message = GetMessageFromPayload(data);
						if (string.IsNullOrEmpty(message))
						{
							UnityService<FeedbackManager>.Instance.AddRematchFeedback(responsePlayer);
						}
						else
						{
							UnityService<FeedbackManager>.Instance.AddRematchFeedback(responsePlayer, message);
						}
					}

					result.Finish();
				});

			RetrievePlayerInfo(daction, opponentId);
		}
	}

	// Given a payload with the current PayloadParser version, returns the Integer inside Score, if any.
	protected int? GetScore(IDictionary data)
	{
		var scoreSelector = new DictionarySelector("score");
		// The score must arrive as a string; a numeric JSON value is not a string and yields null.
		var scoreText = scoreSelector.Get(data) as string;

		if (scoreText == null)
			return null;

		try
		{
			// Non-numeric or out-of-range text, for example "abc" or "99999999999", throws and is
			// reported as no score.
			return Convert.ToInt32(scoreText);
		}
		catch (Exception)
		{
			return null;
		}
	}

	// Encapsulates the process of retrieving player information from www.
	protected void RetrievePlayerInfo(DeferredAction.Action daction, string opponentId)
	{
		// Send Fetch Request.
		var fetchRequest = new FetchPlayerInfoRequest();
		fetchRequest.SetupRequest(opponentId);
		// The deferred action only runs on success; failed fetches show no feedback.
		fetchRequest.OnCompleted += delegate(RequestResult result, FetchPlayerInfoRequest request) {
			if (result == RequestResult.Success)
			{
				// Success.
				daction.Execute(new object[] {
					request,
				});
			}
		};

		// Commit the register request.
		UnityService<WWWManager>.Instance.Commit(fetchRequest);
	}

	// Encapsulates the way player names are shown inside the notification.
	protected string GetPlayerName(WWWPlayer.Player player)
	{
		return player.Name;
	}

	// Given a dictionary containing the parsed json, returns a {BadgeCategory}
	// Using the category deducer.
	protected BadgeCategory ParsePayload(IDictionary data)
	{
		// Null or non-string "event" values map to BadgeCategory.None.
		object categoryName = this._categoryPayloadSelector.Get(data);
		if (categoryName != null)
		{
			return MenuBadgeManager.StringToCategory(categoryName as string);
		}
		return BadgeCategory.None;
	}

	// As a push notification arrives, this method gets its json dictionary
	// and extracts its category, adds a new badge to the manager
	// and shows the feedback.
	public virtual void NotifyFromPayload(IDictionary data)
	{
		BadgeCategory cat = ParsePayload(data);
		UnityService<MenuBadgeManager>.Instance.AddNewBadge(cat, data);

		ShowFeedback(data);
	}

	#endregion // Protected Methods
	//////////////////////
}
#endregion // Version 1.00
