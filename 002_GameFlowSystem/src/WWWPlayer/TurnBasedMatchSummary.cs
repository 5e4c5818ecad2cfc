namespace WWWPlayer
{
    /// <summary>
    /// The match outcome ("tied" in both ids for a draw) and the standing of the player whose turn is next.
    /// </summary>
    public class TurnBasedMatchSummary
    {
        public string WinningPlayerId = string.Empty;
        public string LosingPlayerId = string.Empty;
        public int PendingParticipantRelativeScore;
        public int PendingParticipantNumLevelsInRound;
        public int PendingParticipantLevelOrdinalToPlay;
    }
}
