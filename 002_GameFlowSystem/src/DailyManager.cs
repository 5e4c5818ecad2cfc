using System;
using System.Collections.Generic;

/// <summary>
/// The player's dailies, the one being played, their leaderboard and their notification.
/// </summary>
public class DailyManager : UnityService<DailyManager>
{
    private List<WWWPlayer.Daily> _dailies = new List<WWWPlayer.Daily>();
    private DateTime? _notificationTime;

    public List<WWWPlayer.Daily> Dailies
    {
        get { return _dailies; }
    }

    public WWWPlayer.Daily CurrentDaily { get; set; }

    /// <summary>
    /// The week's dailies, one a configured day; each day has its own leaderboard, named by the week
    /// (weeks start on Monday, server time) and the day.
    /// </summary>
    public override void Start()
    {
        DateTime today = WWWCache.Instance.GetServerTime().Date;
        string week = today.AddDays(-(((int)today.DayOfWeek + 6) % 7)).ToString("yyyyMMdd");
        List<DailySettings.DayData> days = ConfigPattern<DailyDataSettings, DailySettings>.Instance.Config.Days;
        for (int i = 0; i < days.Count; i++)
        {
            WWWPlayer.Daily daily = new WWWPlayer.Daily();
            daily.CurrentDay = (DailyWeekTable.Day)i;
            daily.HoleDifficulty = days[i].HoleDifficulty;
            daily.CupPlacementIndex = days[i].CupPlacementIndex;
            daily.Leaderboard.Id = "Daily_" + week + "_" + i;
            _dailies.Add(daily);
        }
    }

    /// <summary>
    /// When the reminder is due, the map's daily badge is raised and, if a daily is not completed,
    /// the player is told.
    /// </summary>
    public override void Update()
    {
        if (_notificationTime != null && WWWCache.Instance.GetServerTime() >= _notificationTime.Value)
        {
            _notificationTime = null;
            UnityService<ScheduledNotification>.Instance.Unread.Add(ScheduledNotification.kDailyMapNotificationIds[0]);
            if (_dailies.Exists(x => !x.IsCompleted()))
            {
                UnityService<FeedbackManager>.Instance.AddDailyNotCompletedFeedback();
            }
        }
    }

    /// <summary>
    /// The daily leaderboard ranks by points (the server keeps each player's highest); the score
    /// stays on the daily.
    /// </summary>
    public void PostToLeaderboard(int score, int point, string leaderboardId)
    {
        PostScoreRequest request = new PostScoreRequest();
        request.SetupRequest(LeaderboardName.COUNT, point, leaderboardId);
        UnityService<WWWManager>.Instance.Commit(request);
    }

    /// <summary>
    /// Takes every daily back to not played: no result, no reward taken.
    /// </summary>
    public void ResetDailies()
    {
        foreach (WWWPlayer.Daily daily in _dailies)
        {
            daily.CurrentState = default(WWWPlayer.Daily.State);
            daily.BestPlayerScore = 0;
            daily.BestPlayerPoint = 0;
            daily.BestPlayerObjectives = 0;
            daily.RewardsAcquiredtIndex.Clear();
        }
    }

    /// <summary>
    /// The reminder comes at the next day's start (server time), or a minute from now with the fast
    /// notify cheat.
    /// </summary>
    public void ScheduleDailyNotification()
    {
        DateTime now = WWWCache.Instance.GetServerTime();
        _notificationTime = Cheats.EnableFastDailyNotify ? now.AddMinutes(1) : now.Date.AddDays(1);
    }
}
