using System;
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

        public void SetAllHoleHasCompleted(int shots, int points, int objectives)
        {
            throw new NotImplementedException();
        }

        public void ProcessDailyRewards()
        {
            throw new NotImplementedException();
        }
    }
}
