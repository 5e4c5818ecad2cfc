namespace WWWPlayer
{
    /// <summary>
    /// A player taking turns in a match, under the participant id the match gives them.
    /// </summary>
    public class TurnBasedParticipant
    {
        public string IdParticipant;
        public string IdPlayer;
    }
}
