/*
 * Holds the player's saved statistics as public fields and updates its counters as games,
 * purchases and versus matches happen. Power-up use and pack purchases are counted in PowerUpStat
 * and IAPStat, one entry per power-up type or pack, created on first use. Each count is then split
 * by the current game mode from TransientDataManager, or by where the purchase was made. Stars and
 * achievements are not stored here but read from PersistentManager's score and achievement
 * sections. Versus rewards are granted at most once per match id, and turn retries are tracked by
 * match id until the match manager no longer returns that match.
 */
using System;
using System.Collections.Generic;

/// <summary>
/// The player's saved statistics: games played, rank, equipment, tutorial and reward flags.
/// </summary>
public class PlayerStats
{
    /// <summary>
    /// A new stats object takes the current local time as its join date.
    /// </summary>
    public DateTime JoinDate = DateTime.Now;
    public int GameSessions;
    public int SinglePlayerGamePlayed;
    public int TotalGamePlayed;
    public int FailedGames;
    public int DailyPlayed;
    public int FriendsPlaying;
    public int RankLevel;
    public int RankedBallCount;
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
    public List<string> VersusTurnRetries = new List<string>();
    public IAPStatistics IAPStat = new IAPStatistics();
    public PowerUpStatistics PowerUpStat = new PowerUpStatistics();

    /// <summary>
    /// Sized from the course count on first read. An array that is assigned keeps its own length,
    /// whatever the course count.
    /// </summary>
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
                // With five courses, for example, the first read creates five flags, all false.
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
        // Only calendar dates are compared: joining at 23:50 and reading at 00:10 the next day
        // gives 1.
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
        // Reads the PersistentManager singleton, so the result depends on its score section having
        // been loaded.
        return UnityService<PersistentManager>.Instance.ProfilePlayerScore.GetTotalObjectivesEarned();
    }

    public int GetAchievementEarned()
    {
        // The achievement count is the number of entries in the achievement section's
        // CompletedAchievements.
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

    public void RegisterRankedGamesPlayed()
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
        // An entry is created only when none exists for the type, so this method never adds a
        // second entry for the same type.
        PowerUpStatistics.SetData setData = PowerUpStat.GetSetData(powerUpType);
        if (setData == null)
        {
            setData = new PowerUpStatistics.SetData();
            setData.Type = powerUpType;
            PowerUpStat.Sets.Add(setData);
        }
        // Used always grows, and at most one mode counter grows with it. A Mulligan used in a
        // daily game adds 1 to Used and 1 to UsedInDaily. A use outside all four modes raises only
        // Used.
        setData.Used++;

        TransientDataManager transientData = UnityService<TransientDataManager>.Instance;
        // The mode checks run in this order and the first match wins.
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

    /// <summary>
    /// Counts the pack bought where it was bought (Swrve, the game mode for power-ups, else the shop menu),
    /// then logs the completed purchase, its item, the pack counts and, the first time, the first purchase.
    /// </summary>
    public void RegisterIAPSucceeded(PurchaseProduct.PurchaseInfo purchaseInfo, string data, string signature, string detail)
    {
        string productId = purchaseInfo.Product.ProductIdentifier;
        // Pack statistics are keyed by both purchase type and product id, so one product id can
        // have an entry per type.
        IAPStatistics.PackStat packStat = IAPStat.GetPackStat(purchaseInfo.Type, productId);
        if (packStat == null)
        {
            packStat = new IAPStatistics.PackStat();
            packStat.Type = purchaseInfo.Type;
            packStat.Id = productId;
            IAPStat.PackStats.Add(packStat);
        }
        packStat.Purchased++;

        TransientDataManager transientData = UnityService<TransientDataManager>.Instance;
        // A Swrve purchase is counted there whatever its type. Other non-power-up purchases go to
        // the shop menu, and power-ups go to the current game mode. A power-up pack bought in a
        // ranked game outside Swrve adds 1 to Purchased and 1 to PurchasedInRanked.
        if (purchaseInfo.Location == PurchaseLocation.Swrve)
        {
            packStat.PurchasedInSwrve++;
        }
        else if (purchaseInfo.Type != PurchaseProductType.PowerUp)
        {
            packStat.PurchasedInShopMenu++;
        }
        else if (transientData.IsSinglePlayerGame())
        {
            packStat.PurchasedInSinglePlayer++;
        }
        else if (transientData.IsDailyGame())
        {
            packStat.PurchasedInDaily++;
        }
        else if (transientData.IsRankedGame())
        {
            packStat.PurchasedInRanked++;
        }
        else if (transientData.IsFriendlyGame())
        {
            packStat.PurchasedInFriendly++;
        }

        MarketingServices marketing = UnityService<MarketingServices>.Instance;
        // The marketing logs are sent after the counters above are updated.
        marketing.LogIAPCompleted(purchaseInfo.Product.CurrencyCode, purchaseInfo.Product.Price, productId, purchaseInfo.Quantity, data, signature, detail);
        marketing.LogIAPItemCompleted(purchaseInfo.Type, productId);
        marketing.LogIAPPackPurchasedCount(purchaseInfo.Type, productId, ProductList.Instance.GetStoreProductName(productId), purchaseInfo.Location);
        // This check runs after the pack's Purchased was raised, so the purchase being logged is
        // already part of IAPStat when it is read.
        if (IAPStat.GetAllPacksPurchased() == 1)
        {
            marketing.LogFirstIAPCompleted(productId);
        }
    }

    public bool HasDeepLinkRewardClaimed(string deepLinkInstanceId)
    {
        return ClaimedDeepLinkRewards.Contains(deepLinkInstanceId);
    }

    public void ClaimDeepLinkReward(string deepLinkInstanceId)
    {
        // Adds without a duplicate check. HasDeepLinkRewardClaimed only needs one entry to return
        // true.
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
        // Once per match: the tally and the match's finish both ask for it.
        WWWPlayer.TurnBasedMatch match = UnityService<TurnBasedMatchManager>.Instance.GetMatch(matchId);
        // An unknown match returns 0 and records nothing, so a later call made once the match is
        // known can still grant the reward.
        if (match == null || HasReceivedVersusReward(matchId))
        {
            return 0;
        }
        // The match is recorded before its outcome is checked, so a call with any outcome uses up
        // the match. A later call with Winning then returns 0.
        ReceivedVersusRewards.Add(matchId);

        int reward = 0;
        if (winning == TurnBasedMatchManager.TurnBasedMatchWinning.Winning)
        {
            // The win reward comes from the versus game data of the match's game type. It is
            // deposited as soft currency and also added to the weekly versus total.
            reward = ConfigPattern<VersusGameDataSettings, VersusGameSettings>.Instance.GetVersusGameData(match.GameTypeId).WinReward;
            UnityService<PersistentManager>.Instance.ProfileWallet.Deposit(WalletName.SoftCurrency, reward, "Versus Betting - Reward");
            CurrentWeeklyVersusReward += reward;
        }
        return reward;
    }

    /// <summary>
    /// Starts keeping the match's turn retries.
    /// </summary>
    public void CreateMatchTurnInfo(string matchId)
    {
        // Each match id is kept only once.
        if (!VersusTurnRetries.Contains(matchId))
        {
            VersusTurnRetries.Add(matchId);
        }
    }

    /// <summary>
    /// Forgets the turn retries of the matches no longer listed.
    /// </summary>
    public void ClearStaleVersusTurnRetries()
    {
        // Removes every id for which TurnBasedMatchManager returns no match.
        VersusTurnRetries.RemoveAll(x => UnityService<TurnBasedMatchManager>.Instance.GetMatch(x) == null);
    }
}
