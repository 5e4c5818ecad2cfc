namespace WWWPlayer
{
    /// <summary>
    /// One player's row on a leaderboard. Appended marks a row the server added after the top entries.
    /// </summary>
    public class LeaderboardEntry
    {
        public Player Player;
        public int Value;
        public int? Rank;
        public bool Appended;

        public bool IsValid()
        {
            return Player != null && !string.IsNullOrEmpty(Player.Id);
        }
    }
}
