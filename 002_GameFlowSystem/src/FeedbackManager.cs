using UnityEngine;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// Queues notices in arrival order and shows them one at a time through FeedbackPopup, hiding each
/// after kMessageDisplayDuration seconds.
/// </summary>
public class FeedbackManager : UnityService<FeedbackManager>
{
#region Private Variables
  private const float kMessageDisplayDuration = 4.0f;
  /// <summary>
  /// First in, first out: notices show in the order they were added, and nothing merges duplicates.
  /// </summary>
  private Queue<FeedbackMessage> _messagesToDisplay = new Queue<FeedbackMessage>();
  private float _messageDisplayTimer;
  private bool _subscribedToAchievementEvent = false;

  /// <summary>
  /// Holds at most one objective waiting for the camera fade; a second deferral before the fade
  /// ends replaces the first.
  /// </summary>
  private ObjectiveData delayData = null; // Used to delay feedback
#endregion

#region Unity Functions
  private void OnDestroy()
  {
    // Removing a handler that was never added does nothing for a C# event, so this holds even if
    // Update never subscribed.
    UnityService<AchievementHandler>.Instance.AchievementCompleted -= HandleAchievementEarned;
  }
#endregion

#region Public Functions
  /// <summary>
  /// Updates the FeedbackManager: subscribes to achievement events, shows queued messages and hides them once displayed long enough
  /// </summary>
  public override void Update()
  {
    // Check if we are in the active scene
    if (!CanUpdate())
    {
      // While the context uid is 1, queued notices wait and the display countdown is frozen, since
      // nothing below runs.
      return;
    }

    // Subscribing waits until PersistentManager exists, because queuing an achievement notice
    // reads its ProfileAchievementStats. The check repeats each frame until then, and the
    // subscription happens once.
    if (!_subscribedToAchievementEvent && UnityService<PersistentManager>.Instance != null)
    {
      UnityService<AchievementHandler>.Instance.AchievementCompleted += HandleAchievementEarned;
      _subscribedToAchievementEvent = true;
    }

    // Check if there is a feedback message to display, and display if possible
    if (_messagesToDisplay.Count > 0)
    {
      // The frame that initialises the popup shows nothing; the first message is taken on a later
      // frame.
      if (!FeedbackPopup.Instance.IsInit())
      {
        FeedbackPopup.Instance.Init();
      }
      else
      {
        // Only one notice is shown at a time: the next is taken once the popup reports it is no
        // longer showing.
        if (!FeedbackPopup.Instance.IsShowing())
        {
          DequeueFeedbackMessage();
        }
      }
    }

    // Check if the display timer for the current message has elapsed
    if (_messageDisplayTimer > 0.0f)
    {
      _messageDisplayTimer -= Time.deltaTime;
      // Hide runs on the frame the countdown drops below zero. The negative value then stops this
      // block until a new message resets the timer.
      if (_messageDisplayTimer < 0.0f)
      {
        FeedbackPopup.Instance.Hide();
      }
    }
  }

  /// <summary>
  /// Checks whether the FeedbackManager may update in the current context
  /// </summary>
  /// <returns>True if the FeedbackManager can update, false otherwise</returns>
  private bool CanUpdate()
  {
    if (UnityService<GameFlowService>.Instance.GetCurrentContextUid() == 1u)
    {
      return false;
    }

    return true;
  }
#endregion

#region Feedback Functions
  /// <summary>
  /// Handle event of an achievement earned
  /// Add achievement earned feedback if achievement is reward earning
  /// </summary>
  /// <param name="identifier">Identifier of the achievement earned</param>
  private void HandleAchievementEarned(string identifier)
  {
    // Events for the FTUE achievement queue nothing here; ForceHandleAchievementEarned has no such
    // filter.
    if (identifier != AchievementIdentifier.FTUE.ToString())
    {
      AchievementHandler.LocalAchievementRecord achievement =
        UnityService<AchievementHandler>.Instance.GetAchievementByIdentifier(identifier);

      AddAchievementEarnedFeedback(achievement);
    }
  }

  /// <summary>
  /// Force adding achievement earned feedback
  /// </summary>
  /// <param name="identifier">Identifier of the achievement</param>
  public void ForceHandleAchievementEarned(string identifier)
  {
    AchievementHandler.LocalAchievementRecord achievement =
      UnityService<AchievementHandler>.Instance.GetAchievementByIdentifier(identifier);

    AddAchievementEarnedFeedback(achievement);
  }

  /// <summary>
  /// Checks to see if new gear is now available when the total stars has changed
  /// </summary>
  /// <param name="previousTotalStars">The total star count before it changed</param>
  /// <param name="additionalStars">How many stars were gained</param>
  public void CheckNewGearAvailability(int previousTotalStars, int additionalStars)
  {
    // A level is announced when the gain crosses its MinStars, that is previous < MinStars <= new.
    // Example: 8 stars plus 3 gives 11, so levels at 9, 10 and 11 are announced and one at 8 is
    // not. A zero or negative gain announces nothing.
    int newStarsTotal = previousTotalStars + additionalStars;

    // Check for newly available clubs
    foreach (ClubStats clubStats in ConfigPattern<ClubConfig, UnityClubConfig>.Instance.Config.ClubStatList)
    {
      foreach (ClubLevel clubLevel in clubStats.ClubLevels)
      {
        // Every crossed level of every club queues its own notice, so one gain can queue several.
        if (previousTotalStars < clubLevel.MinStars && newStarsTotal >= clubLevel.MinStars)
        {
          AddNewClubAvailableFeedback(clubStats, clubLevel);
        }
      }
    }

    // Check for newly available balls
    foreach (BallStats ballStats in ConfigPattern<BallConfig, UnityBallConfig>.Instance.Config.BallStatList)
    {
      foreach (BallLevel ballLevel in ballStats.BallLevels)
      {
        if (previousTotalStars < ballLevel.MinStars && newStarsTotal >= ballLevel.MinStars)
        {
          AddNewBallAvailableFeedback(ballStats, ballLevel);
        }
      }
    }
  }

  /// <summary>
  /// Checks to see if a new clubhouse is now available when the total stars has changed
  /// </summary>
  /// <param name="previousTotalStars">The total star count before it changed</param>
  /// <param name="additionalStars">How many stars were gained</param>
  public void CheckNewClubhouseAvailability(int previousTotalStars, int additionalStars)
  {
    int newStarsTotal = previousTotalStars + additionalStars;

    // Check for newly available clubhouse
    for (int courseIndex = 0; courseIndex < ConfigPattern<GameProgressionMapSettings, GameProgressionCourseSettings>.Instance.Courses.Length; ++courseIndex)
    {
      // Only the condition at index 1 of each course is checked, and a null one is skipped. Each
      // course whose threshold is crossed queues the same generic message, so two crossings in one
      // gain queue it twice.
      ClubHouseConditions.Condition condition = ClubHouseConditionsManager.Instance.RetrieveCourseConditions(courseIndex)[1];
      if (condition != null && previousTotalStars < condition.StarsNeeded && newStarsTotal >= condition.StarsNeeded)
      {
        AddNewClubhouseAvailableFeedback();
      }
    }
  }

  /// <summary>
  /// Add a feedback to show a 1-way message
  /// </summary>
  /// <param name="message">The message to use in the feedback</param>
  public void AddPushNotificationFeedback(string message)
  {
    EnqueueRegularFeedbackMessage(FeedbackType.ScheduledNotification, message);
  }

  /// <summary>
  /// Add a feedback to show a didn't complete daily challenge
  /// </summary>
  public void AddDailyNotCompletedFeedback()
  {
    EnqueueRegularFeedbackMessage(FeedbackType.DailyNotCompleted, Localization.instance.Get("id_feedback_dailyNotCompleted"));
  }

  /// <summary>
  /// Add a feedback to show a 1-way message
  /// </summary>
  /// <param name="message">The message to use in the feedback</param>
  public void AddScheduledNotificationFeedback(string message)
  {
    EnqueueRegularFeedbackMessage(FeedbackType.ScheduledNotification, message);
  }

  /// <summary>
  /// Runs when the camera fade-in ends and queues the objective deferred by
  /// AddObjectiveObtainedFeedback, if one is still pending.
  /// </summary>
  public void FadeDone()
  {
    // Unsubscribe from the callback to the fade being completed
    ManagerSingleton<HUDController>.Instance.CameraFade.FadeInEndedCallBack -= FadeDone;

    // The handler was removed just above, so later fades do not queue this objective again.
    // Clearing delayData ends the deferral.
    if(delayData != null)
      EnqueueRegularFeedbackMessage(FeedbackType.ObjectiveObtained, delayData.Description, delayData.CurrencyAmount);

    delayData = null;
  }

  /// <summary>
  /// Drops a deferred objective so its notice is never queued. The fade handler is removed only
  /// while one is pending.
  /// </summary>
  public void OnQuitGame()
  {
    // Unsubscribe from the callback to the fade being completed
    if(delayData != null)
    {
      ManagerSingleton<HUDController>.Instance.CameraFade.FadeInEndedCallBack -= FadeDone;
      delayData = null;
    }
  }

  /// <summary>
  /// Add a feedback to show an objective obtained
  /// </summary>
  public void AddObjectiveObtainedFeedback(LevelInfo levelInfo, int objectiveIndex)
  {
    // objectiveIndex must be a valid index into ObjectivesForCurrentHole().
    ObjectiveData objectiveData = levelInfo.ObjectivesForCurrentHole()[objectiveIndex];
     // Objectives that neither last the entire hole nor need a sink are held back, so their notice
     // is queued only once the fade-in ends.
     if ( objectiveData.DurationShots != ObjectiveData.DurationShotsEnum.entireHole && !objectiveData.RequiredSink )
    { // Check if we compute the objective the first shot, if that is fade was delayed because the transition is short
      ManagerSingleton<HUDController>.Instance.CameraFade.FadeInEndedCallBack += FadeDone;
      delayData = objectiveData;
    }
    else // No fade stuff in between the objective and the sink, so we send the previsous simple feedback
      EnqueueRegularFeedbackMessage(FeedbackType.ObjectiveObtained, objectiveData.Description, objectiveData.CurrencyAmount);
  }

  /// <summary>
  /// Add achievement earned feedback
  /// </summary>
  /// <param name="achievement">Achievement earned</param>
  public void AddAchievementEarnedFeedback(AchievementHandler.LocalAchievementRecord achievement)
  {
    // Feedback was already shown while offline, don't show it again
    if (UnityService<PersistentManager>.Instance.ProfileAchievementStats.IsAchievementRewardFeedbackShown(achievement.Identifier))
    {
      return;
    }

    // Set the feedback flag so it does not display again
    EnqueueRegularFeedbackMessage(FeedbackType.AchievementEarned, achievement.AchievedDescription, achievement.RewardAmount);
    // The flag is written when the notice is queued, not when it is shown. An identifier therefore
    // queues at most once, even if the popup never displays it.
    UnityService<PersistentManager>.Instance.ProfileAchievementStats.SetAchievementRewardFeedbackShown(achievement.Identifier);
  }

  /// <summary>
  /// Add a feedback to show a first time on map
  /// </summary>
  public void AddFirstTimeOnMapFeedback()
  {
    EnqueueRegularFeedbackMessage(FeedbackType.FirstTimeOnMap, Localization.instance.Get("id_feedback_firstTimeCourse"));
  }

  /// <summary>
  /// Add a feedback to show a new clubhouse is available
  /// </summary>
  public void AddNewClubhouseAvailableFeedback()
  {
    EnqueueRegularFeedbackMessage(FeedbackType.NewClubhouseAvailable, Localization.instance.Get("id_feedback_newClubhouseReady"));
  }

  /// <summary>
  /// Add a feedback to show a new club is available
  /// </summary>
  /// <param name="clubStats">The stats of the club that is available</param>
  /// <param name="clubLevel">The level of the gear</param>
  public void AddNewClubAvailableFeedback(ClubStats clubStats, ClubLevel clubLevel)
  {
    // The format arguments are the gear's localized name followed by the level name. The notice
    // carries the level's sprite name.
    string messageText = string.Format(Localization.instance.Get("id_feedback_newGearAvailable"), clubStats.LocalizeName, clubLevel.Name);
    string gearDetailSpriteName = clubLevel.Sprite;

    EnqueueGearFeedbackMessage(FeedbackType.NewGearAvailable, messageText, gearDetailSpriteName);
  }

  /// <summary>
  /// Add a feedback to show a new ball is available
  /// </summary>
  /// <param name="ballStats">The stats of the ball that is available</param>
  /// <param name="ballLevel">The level of the gear</param>
  public void AddNewBallAvailableFeedback(BallStats ballStats, BallLevel ballLevel)
  {
    string messageText = string.Format(Localization.instance.Get("id_feedback_newGearAvailable"), ballStats.LocalizeName, ballLevel.Name);
    string gearDetailSpriteName = ballLevel.Sprite;

    EnqueueGearFeedbackMessage(FeedbackType.NewGearAvailable, messageText, gearDetailSpriteName);
  }

  /// <summary>
  /// Add a feedback to show a the player needs to sink the ball
  /// </summary>
  public void AddNeedToSinkTheBallFeedback()
  {
    EnqueueRegularFeedbackMessage(FeedbackType.NeedToSinkTheBall, Localization.instance.Get("id_feedback_needToSinkTheBall"));
  }

  /// <summary>
  /// Add a feedback to show a player earned no stars
  /// </summary>
  public void AddNoStarsEarnedFeedback()
  {
    EnqueueRegularFeedbackMessage(FeedbackType.NoStarsEarned, Localization.instance.Get("id_feedback_noStarEarned"));
  }

  /// <summary>
  /// Add a feedback to show a you got a challenge
  /// </summary>
  /// <param name="opponent">The player who sent the request</param>
  /// <param name="customMessage">A custom message to show in the ticker instead of the regular notification</param>
  public void AddVersusGameRequestedFeedback(WWWPlayer.Player opponent, string customMessage)
  {
    Debug.LogError(("AddVersusGameRequestedFeedback" + customMessage+ "!!" + opponent.Id));
    TickerController.Instance.UpdateOneOnOneCustom(customMessage);
    EnqueueVersusFeedbackMessage(FeedbackType.VersusGameRequested, customMessage, opponent.Id, opponent.AvatarImageUrl);
  }

  /// <summary>
  /// Add a feedback to show a you got a challenge
  /// </summary>
  public void AddVersusGameRequestedFeedback(WWWPlayer.Player opponent)
  {
    // Without an opponent name, both the notice and the ticker update are skipped. The overload
    // taking a custom message has no such check.
    if (!string.IsNullOrEmpty(opponent.Name))
    {
      string message = string.Format(Localization.instance.Get("id_feedback_versusChallenge"), opponent.Name);
      TickerController.Instance.UpdateOneOnOneCustom(message);
      EnqueueVersusFeedbackMessage(FeedbackType.VersusGameRequested, message, opponent.Id, opponent.AvatarImageUrl);
    }
  }

  /// <summary>
  /// Add a feedback to show it is your turn in a versus game
  /// </summary>
  /// <param name="opponent">The player you are playing against</param>
  public void AddVersusGameYourTurnFeedback(WWWPlayer.Player opponent)
  {
    if (!string.IsNullOrEmpty(opponent.Name))
    {
      string message = string.Format(Localization.instance.Get("id_feedback_versusYourTurn"), opponent.Name);
      AddVersusGameYourTurnFeedback(opponent, message);
    }
  }

  /// <summary>
  /// Add a feedback to show it is your turn in a versus game
  /// </summary>
  /// <param name="opponent">The player you are playing against</param>
  /// <param name="customMessage">A custom message to show in the ticker instead of the regular notification</param>
  public void AddVersusGameYourTurnFeedback(WWWPlayer.Player opponent, string customMessage)
  {
    Debug.Log("<color=cyan>...." + customMessage + "</color>");
    // Unity's object check skips this when no MainMenu exists. Ticker 0 gets the message with the
    // opponent id appended, while the popup notice carries the message alone.
    if (MainMenu.Instance)
      MainMenu.Instance.Tickers[0].TextLabel.text = customMessage + " " + opponent.Id;
    EnqueueVersusFeedbackMessage(FeedbackType.VersusGameYourTurn, customMessage, opponent.Id, opponent.AvatarImageUrl);
    TickerController.Instance.UpdateOneOnOneCustom(customMessage);
  }

  /// <summary>
  /// Add a feedback to show you finished a challenge against an opponent
  /// </summary>
  /// <param name="opponent">The player you played against</param>
  public void AddRankedMatchCompleteFeedback(WWWPlayer.Player opponent)
  {
    string customMessage = Localization.instance.Get("id_feedback_versus_match_complete");
    AddRankedMatchCompleteFeedback(opponent, customMessage);
  }

  /// <summary>
  /// Add a feedback to show you finished a challenge against an opponent
  /// </summary>
  /// <param name="opponent">The player you played against</param>
  /// <param name="customMessage">A custom message to show in the ticker instead of the regular notification</param>
  public void AddRankedMatchCompleteFeedback(WWWPlayer.Player opponent, string customMessage)
  {
    EnqueueVersusFeedbackMessage(FeedbackType.VersusGameEnd, customMessage, opponent.Id, opponent.AvatarImageUrl);
    // MainMenu.Instance is used here without a check, so ranked completions must be reported while
    // the main menu exists.
    MainMenu.Instance.PingServer();
  }

  /// <summary>
  /// Add a feedback to show you finished a Friendly match against an opponent
  /// </summary>
  /// <param name="opponent">The player you played against</param>
  /// <param name="relativeScore">The result of the match</param>
  public void AddFriendlyMatchCompleteFeedback(WWWPlayer.Player opponent, int relativeScore)
  {
    string customMessage;
    // The notice is skipped when the opponent has no name, but the result string is looked up
    // regardless.
    string matchResult = GetMatchResultString(relativeScore);

    if (!string.IsNullOrEmpty(opponent.Name))
    {
      customMessage = string.Format(Localization.instance.Get("id_feedback_versusEnd"), matchResult, opponent.Name);
      AddFriendlyMatchCompleteFeedback(opponent, customMessage);
    }
  }


  /// <summary>
  /// Add a feedback to show your opponent wants a rematch
  /// </summary>
  /// <param name="opponent">The player you played against</param>
  /// <param name="customMessage">A custom message to show in the ticker instead of the regular notification</param>
  public void AddRematchFeedback(WWWPlayer.Player opponent, string customMessage)
  {
    EnqueueVersusFeedbackMessage(FeedbackType.VersusRematchRequested, customMessage, opponent.Id, opponent.AvatarImageUrl);
  }

  /// <summary>
  /// Add a feedback to show your opponent wants a rematch
  /// </summary>
  /// <param name="opponent">The player you played against</param>
  public void AddRematchFeedback(WWWPlayer.Player opponent)
  {
    if (!string.IsNullOrEmpty(opponent.Name))
    {
      string customMessage = string.Format(Localization.instance.Get("id_feedback_versusRematch"), opponent.Name);
      EnqueueVersusFeedbackMessage(FeedbackType.VersusRematchRequested, customMessage, opponent.Id, opponent.AvatarImageUrl);
    }
  }

  /// <summary>
  /// Zero maps to tied, a positive value to lost and a negative one to won. For example, 2 gives
  /// the lost string and -1 gives the won string.
  /// </summary>
  private string GetMatchResultString(int relativeScore)
  {
    if (relativeScore == 0)
    {
      return Localization.instance.Get("id_feedback_versusEnd_tied");
    }
    else
    {
      if (relativeScore > 0)
      {
        return Localization.instance.Get("id_feedback_versusEnd_lost");
      }
      else
      {
        return Localization.instance.Get("id_feedback_versusEnd_won");
      }
    }
  }

  /// <summary>
  /// Add a feedback to show you finished a challenge against an opponent
  /// </summary>
  /// <param name="opponent">The player you played against</param>
  /// <param name="customMessage">A custom message to show in the ticker instead of the regular notification</param>
  public void AddFriendlyMatchCompleteFeedback(WWWPlayer.Player opponent, string customMessage)
  {
    Debug.Log("<color=cyan>...." + customMessage + "</color>");
    if (MainMenu.Instance)
      MainMenu.Instance.Tickers[0].TextLabel.text = customMessage + " " + opponent.Id;
    EnqueueVersusFeedbackMessage(FeedbackType.VersusGameEnd, customMessage, opponent.Id, opponent.AvatarImageUrl);
  }

  public void AddNewUnlockItemFeedback(ItemInfo item)
  {
    // The item travels in UnlockItemInfo, and every other field keeps its default.
    EnqueueNewUnlockItemFeedbackMessage(FeedbackType.UnlockItem, Localization.instance.Get("id_feedback_unlockitem"), item );
  }

#endregion

#region Private Functions
  private void EnqueueNewUnlockItemFeedbackMessage(FeedbackType type, string messageText, ItemInfo item)
  {
    FeedbackMessage feedback = new FeedbackMessage();
    feedback.Type = type;
    feedback.MessageText = messageText;
    feedback.UnlockItemInfo = item;

    _messagesToDisplay.Enqueue(feedback);
  }

  /// <summary>
  /// Each enqueue helper fills only the fields for its kind of notice, and the rest keep their
  /// defaults. rewardAmount is 0 unless given.
  /// </summary>
  private void EnqueueRegularFeedbackMessage(FeedbackType type, string messageText, int rewardAmount = 0)
  {
    FeedbackMessage feedback = new FeedbackMessage();
    feedback.Type = type;
    feedback.MessageText = messageText;
    feedback.RewardAmount = rewardAmount;

    _messagesToDisplay.Enqueue(feedback);
  }

  private void EnqueueGearFeedbackMessage(FeedbackType type, string messageText, string gearDetailSpriteName)
  {
    FeedbackMessage feedback = new FeedbackMessage();
    feedback.Type = type;
    feedback.MessageText = messageText;
    feedback.GearDetailSpriteName = gearDetailSpriteName;

    _messagesToDisplay.Enqueue(feedback);
  }

  private void EnqueueVersusFeedbackMessage(FeedbackType type, string messageText, 
    string opponentPlayerId, string opponentAvatarImageUrl)
  {
    FeedbackMessage feedback = new FeedbackMessage();
    feedback.Type = type;
    feedback.MessageText = messageText;
    feedback.OpponentPlayerId = opponentPlayerId;
    feedback.OpponentAvatarImageUrl = opponentAvatarImageUrl;

    _messagesToDisplay.Enqueue(feedback);
  }

  private void DequeueFeedbackMessage()
  {
    // Does nothing on an empty queue, so extra calls are harmless.
    if (_messagesToDisplay.Count > 0)
    {
      FeedbackMessage message = _messagesToDisplay.Dequeue();

      FeedbackPopup.Instance.Show(message);
      // Each shown notice restarts the full countdown, whatever time was left on the previous one.
      _messageDisplayTimer = kMessageDisplayDuration;
    }
  }
#endregion
}
