using System;
using System.Collections.Generic;

/// <summary>
/// The player's saved statistics: games played, rank, equipment, tutorial and reward flags.
/// </summary>
public class PlayerStats
{
    public DateTime JoinDate = DateTime.Now;
    public int GameSessions;
    public int SinglePlayerGamePlayed;
    public int TotalGamePlayed;
    public int FailedGames;
    public int DailyPlayed;
    public int FriendsPlaying;
    public int RankLevel;
    public bool HasVipMembership;
    public bool HasCompletedFtue;
    public string EquippedBallName = string.Empty;
    public int EquippedBallLevel;
    public int LastCourseIndexSelected;
    public int LastMapPosition;
    public string VersusMatchInProgressId = string.Empty;
    public int CurrentWeeklyVersusReward;
    public int RankdedGamesPlayed;
    public int RankedGamesAborted;
    public int VersusGamesAborted;
    public int RankedGamesWonByCancellation;
    public int FriendlyInvitesSent;
    public int FriendlyInvitesAccepted;
    public int FriendlyGamesPlayed;
    public int FriendlyGamesWon;
    public int RematchSent;
    public int CurrentFTUEJobIndex;
    public List<BonusJobItem> BonusJobItemsList = new List<BonusJobItem>();
    public List<string> ClaimedDeepLinkRewards = new List<string>();
    public List<string> ReceivedVersusRewards = new List<string>();
    public IAPStatistics IAPStat = new IAPStatistics();
    public PowerUpStatistics PowerUpStat = new PowerUpStatistics();

    private bool[] _haveDisplayCourseUnlockPopup;

    /// <summary>
    /// One flag per course, set once its unlock popup was shown.
    /// </summary>
    public bool[] HaveDisplayCourseUnlockPopup
    {
        get
        {
            if (_haveDisplayCourseUnlockPopup == null)
            {
                _haveDisplayCourseUnlockPopup = new bool[GameProgressionMapSettings.Instance.Courses.Length];
            }
            return _haveDisplayCourseUnlockPopup;
        }
        set { _haveDisplayCourseUnlockPopup = value; }
    }

    /// <summary>
    /// Saving writes the flags only once they exist, so a save never needs the course settings.
    /// </summary>
    public bool ShouldSerializeHaveDisplayCourseUnlockPopup()
    {
        return _haveDisplayCourseUnlockPopup != null;
    }

    public int DaysSinceJoined()
    {
        return (DateTime.Now.Date - JoinDate.Date).Days;
    }

    public int GetGameSessions()
    {
        return GameSessions;
    }

    public int GetSinglePlayerGamePlayed()
    {
        return SinglePlayerGamePlayed;
    }

    public int GetTotalGamePlayed()
    {
        return TotalGamePlayed;
    }

    public int GetFailedGames()
    {
        return FailedGames;
    }

    public int GetDailyPlayed()
    {
        return DailyPlayed;
    }

    public int GetFriendsPlaying()
    {
        return FriendsPlaying;
    }

    public int GetRankLevel()
    {
        return RankLevel;
    }

    /// <summary>
    /// Stars are the objectives earned on the holes.
    /// </summary>
    public int GetCollectedStars()
    {
        return UnityService<PersistentManager>.Instance.ProfilePlayerScore.GetTotalObjectivesEarned();
    }

    public int GetAchievementEarned()
    {
        return UnityService<PersistentManager>.Instance.ProfileAchievementStats.CompletedAchievements.Count;
    }

    public void SetHasVipMembership()
    {
        HasVipMembership = true;
    }

    public void SetLastMapPosition(int position)
    {
        LastMapPosition = position;
    }

    public void SetVersusMatchInProgressId(string matchId)
    {
        VersusMatchInProgressId = matchId;
    }

    public void RegisterRankdedGamesPlayed()
    {
        RankdedGamesPlayed++;
    }

    public void RegisterFriendlyGamesPlayed()
    {
        FriendlyGamesPlayed++;
    }

    public void RegisterFriendlyGamesWon()
    {
        FriendlyGamesWon++;
    }

    public void RegisterPowerUpUsed(PowerUpType powerUpType)
    {
        PowerUpStatistics.SetData setData = PowerUpStat.GetSetData(powerUpType);
        if (setData == null)
        {
            setData = new PowerUpStatistics.SetData();
            setData.Type = powerUpType;
            PowerUpStat.Sets.Add(setData);
        }
        setData.Used++;

        TransientDataManager transientData = UnityService<TransientDataManager>.Instance;
        if (transientData.IsSinglePlayerGame())
        {
            setData.UsedInSinglePlayer++;
        }
        else if (transientData.IsDailyGame())
        {
            setData.UsedInDaily++;
        }
        else if (transientData.IsRankedGame())
        {
            setData.UsedInRanked++;
        }
        else if (transientData.IsFriendlyGame())
        {
            setData.UsedInFriendly++;
        }
    }

    public void RegisterIAPSucceeded(PurchaseProduct.PurchaseInfo purchaseInfo, string data, string signature, string detail)
    {
        throw new NotImplementedException();
    }

    public bool HasDeepLinkRewardClaimed(string deepLinkInstanceId)
    {
        return ClaimedDeepLinkRewards.Contains(deepLinkInstanceId);
    }

    public void ClaimDeepLinkReward(string deepLinkInstanceId)
    {
        ClaimedDeepLinkRewards.Add(deepLinkInstanceId);
    }

    public void ResetDeepLinkRewardClaimed()
    {
        ClaimedDeepLinkRewards.Clear();
    }

    public bool HasReceivedVersusReward(string matchId)
    {
        return ReceivedVersusRewards.Contains(matchId);
    }

    /// <summary>
    /// Grants the betting reward of a finished match and returns it.
    /// </summary>
    public int GiveVersusReward(string matchId, TurnBasedMatchManager.TurnBasedMatchWinning winning, bool isEndOfHole = false)
    {
        throw new NotImplementedException();
    }

    public void CreateMatchTurnInfo(string matchId)
    {
        throw new NotImplementedException();
    }

    public void ClearStaleVersusTurnRetries()
    {
        throw new NotImplementedException();
    }
}
