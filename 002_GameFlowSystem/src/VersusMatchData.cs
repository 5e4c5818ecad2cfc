using System;
using System.Collections.Generic;

/// <summary>
/// The matches whose entry fee the player has paid, keyed by match id with the match's time, so a
/// refund is paid only for those.
/// </summary>
public class VersusMatchData
{
    private static VersusMatchData _instance;

    public static VersusMatchData Instance
    {
        get
        {
            if (_instance == null)
            {
                _instance = new VersusMatchData();
            }
            return _instance;
        }
    }

    public Dictionary<string, string> matchData = new Dictionary<string, string>();

    public void AddMatchData(string matchId, string time)
    {
        matchData[matchId] = time;
    }

    public void RemoveKey(string matchId)
    {
        matchData.Remove(matchId);
    }

    /// <summary>
    /// The server's UTC timestamp as local time.
    /// </summary>
    public static DateTime UnixDateTimeStampToTime(DateTime timeStamp)
    {
        return timeStamp.ToLocalTime();
    }
}
