/*
 * A player's strokes and points on one match level; AddTurnResult refuses duplicates.
 */
using System.Collections.Generic;

namespace WWWPlayer
{
    public class TurnBasedMatchTurnResultData
    {
        public string PlayerId;
        public int LevelNumber;
        public int Strokes;
        public int Points;
        public List<TurnBasedMatchScoreInformation> PointActions;
    }
}
