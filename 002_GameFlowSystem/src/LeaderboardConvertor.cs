using System;

public static class LeaderboardConvertor
{
    private static int _uidCount;

    public static string GenerateUid(string prefix)
    {
        _uidCount++;
        return prefix + "_" + _uidCount;
    }

    /// <summary>
    /// The id of this week's versus leaderboard (weeks start on Monday, server time), one of the two the
    /// flag chooses.
    /// </summary>
    public static string GenerateCurrentVersusLeaderboardId(bool flag)
    {
        DateTime today = WWWCache.Instance.GetServerTime().Date;
        DateTime weekStart = today.AddDays(-(((int)today.DayOfWeek + 6) % 7));
        return "Versus_" + weekStart.ToString("yyyyMMdd") + (flag ? "_1" : "_0");
    }
}
