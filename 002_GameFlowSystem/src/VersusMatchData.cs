using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Serialization;

/// <summary>
/// The matches whose entry fee the player has paid, keyed by match id with the match's time, so a
/// refund is paid only for those. A saved profile section, so a refund is still owed after a restart.
/// </summary>
public class VersusMatchData
{
    public class PaidMatch
    {
        public string Id;
        public string Time;
    }

    public static VersusMatchData Instance
    {
        get { return UnityService<PersistentManager>.Instance.ProfileVersusMatchData; }
    }

    [XmlIgnore]
    public Dictionary<string, string> matchData = new Dictionary<string, string>();

    /// <summary>
    /// The paid matches, as the save file keeps matchData.
    /// </summary>
    public PaidMatch[] PaidMatches
    {
        get { return matchData.Select(x => new PaidMatch { Id = x.Key, Time = x.Value }).ToArray(); }
        set
        {
            foreach (PaidMatch match in value)
            {
                matchData[match.Id] = match.Time;
            }
        }
    }

    public void AddMatchData(string matchId, string time)
    {
        matchData[matchId] = time;
        UnityService<PersistentManager>.Instance.Profile.FlagForSave(ProfileName.VersusMatchData);
    }

    public void RemoveKey(string matchId)
    {
        matchData.Remove(matchId);
        UnityService<PersistentManager>.Instance.Profile.FlagForSave(ProfileName.VersusMatchData);
    }

    /// <summary>
    /// The server's UTC timestamp as local time.
    /// </summary>
    public static DateTime UnixDateTimeStampToTime(DateTime timeStamp)
    {
        return timeStamp.ToLocalTime();
    }
}
