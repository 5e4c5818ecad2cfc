using System.Collections.Generic;

namespace WWWPlayer
{
    /// <summary>
    /// The rows the server returned for a leaderboard. Count is the leaderboard's total size
    /// (0 or less when unknown) and PlayerScore the player's own row, if the server sent it.
    /// </summary>
    public class Leaderboard
    {
        public string Id = string.Empty;
        public List<LeaderboardEntry> Items = new List<LeaderboardEntry>();
        public int Count;
        public LeaderboardEntry PlayerScore;

        public LeaderboardEntry FindPlayer(string playerId)
        {
            return Items.Find(x => x != null && x.Player != null && x.Player.Id == playerId);
        }

        public bool HasPlayerEntries()
        {
            return Items.Count > 0;
        }

        public void Reset()
        {
            Items.Clear();
            Count = 0;
            PlayerScore = null;
        }
    }
}
