using System.Collections.Generic;

namespace WWWPlayer
{
    /// <summary>
    /// Each player's turns, keyed by player id, in level order.
    /// </summary>
    public class TurnBasedMatchFullGameTurnDataSorted
    {
        public Dictionary<string, List<TurnBasedMatchTurnResultData>> FullGameTurnDataDict = new Dictionary<string, List<TurnBasedMatchTurnResultData>>();
    }
}
