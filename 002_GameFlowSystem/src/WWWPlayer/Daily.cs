using System.Collections.Generic;

namespace WWWPlayer
{
    /// <summary>
    /// One daily challenge: its day, pin, leaderboard, the player's best result and the rewards
    /// already taken (by index).
    /// </summary>
    public class Daily
    {
        public enum State
        {
            Completed = 1
        }

        public State CurrentState;
        public DailyWeekTable.Day CurrentDay;
        public LevelInfo.HoleDifficulty HoleDifficulty;
        public int CupPlacementIndex;
        public Leaderboard Leaderboard = new Leaderboard();
        public int BestPlayerScore;
        public int BestPlayerPoint;
        public int BestPlayerObjectives;
        public List<int> RewardsAcquiredtIndex = new List<int>();

        public bool IsCompleted()
        {
            return CurrentState == State.Completed;
        }

        public LevelInfo.HoleDifficulty GetHoleDifficulty()
        {
            return HoleDifficulty;
        }

        public int GetCupPlacementIndex()
        {
            return CupPlacementIndex;
        }

        /// <summary>
        /// Completes the daily with this result, kept as the best one when it has more points.
        /// </summary>
        public void SetAllHoleHasCompleted(int shots, int points, int objectives)
        {
            if (!IsCompleted() || points > BestPlayerPoint)
            {
                BestPlayerScore = shots;
                BestPlayerPoint = points;
                BestPlayerObjectives = objectives;
            }
            CurrentState = State.Completed;
        }

        /// <summary>
        /// Pays the day's rewards not yet taken: one reward line for each objective of the best result.
        /// </summary>
        public void ProcessDailyRewards()
        {
            List<DailyData> rewards = ConfigPattern<DailyDataSettings, DailySettings>.Instance.GetDailyDataListToUse(CurrentDay);
            for (int i = 0; i < rewards.Count && i < BestPlayerObjectives; i++)
            {
                if (!RewardsAcquiredtIndex.Contains(i))
                {
                    RewardsAcquiredtIndex.Add(i);
                    UnityService<PersistentManager>.Instance.ProfileWallet.Deposit(WalletName.SoftCurrency, rewards[i].Reward, "Daily");
                }
            }
            UnityService<PersistentManager>.Instance.Profile.FlagForSave(ProfileName.Wallet);
        }
    }
}
