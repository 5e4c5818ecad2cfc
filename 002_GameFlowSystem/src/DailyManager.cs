using System;
using System.Collections.Generic;

/// <summary>
/// The player's dailies, the one being played, their leaderboard and their notification.
/// </summary>
public class DailyManager : UnityService<DailyManager>
{
    private List<WWWPlayer.Daily> _dailies = new List<WWWPlayer.Daily>();

    public List<WWWPlayer.Daily> Dailies
    {
        get { return _dailies; }
    }

    public WWWPlayer.Daily CurrentDaily { get; set; }

    public void PostToLeaderboard(int score, int point, string leaderboardId)
    {
        throw new NotImplementedException();
    }

    public void ResetDailies()
    {
        throw new NotImplementedException();
    }

    public void ScheduleDailyNotification()
    {
        throw new NotImplementedException();
    }
}
