using System;

namespace WWWPlayer
{
    /// <summary>
    /// A match's full game data as the server stores it, with the time of its last update.
    /// </summary>
    public class TurnBasedMatchGameDataContainer
    {
        public string IdMatch = string.Empty;
        public TurnBasedMatchFullGameData Data = new TurnBasedMatchFullGameData();
        public DateTime Timestamp;
    }
}
