namespace WWWPlayer
{
    /// <summary>
    /// One player's standing in a match: MatchingStatus is "Invited", "Joined", "Declined", "Left" or "Done".
    /// </summary>
    public class TurnBasedPlayerStatus
    {
        public string IdPlayer;
        public string MatchingStatus;
    }
}
