using System;
using System.Collections.Generic;

namespace WWWPlayer
{
    /// <summary>
    /// Everything the players have played in a match: every turn, the last hole's replay, and each
    /// player's rank and build version recorded on their first hole.
    /// </summary>
    public class TurnBasedMatchFullGameData
    {
        public TurnBasedMatchSummary Summary = new TurnBasedMatchSummary();
        public List<TurnBasedMatchTurnResultData> TurnData = new List<TurnBasedMatchTurnResultData>();
        public string LastLevelReplayDeflatedInBase64 = string.Empty;
        public List<int> PlayerRankLevels = new List<int>();
        public List<string> PlayerBuildVersions = new List<string>();

        /// <summary>
        /// Returns false, and adds nothing, when the player already has a turn on that level.
        /// </summary>
        public bool AddTurnResult(string playerId, int levelNumber, int strokes, int points, List<TurnBasedMatchScoreInformation> pointActions)
        {
            if (ContainsTurnResult(playerId, levelNumber))
            {
                return false;
            }

            TurnBasedMatchTurnResultData turn = new TurnBasedMatchTurnResultData();
            turn.PlayerId = playerId;
            turn.LevelNumber = levelNumber;
            turn.Strokes = strokes;
            turn.Points = points;
            turn.PointActions = pointActions;
            TurnData.Add(turn);
            return true;
        }

        public bool ContainsTurnResult(string playerId, int levelNumber)
        {
            return TurnData.Exists(x => x.PlayerId == playerId && x.LevelNumber == levelNumber);
        }

        /// <summary>
        /// Orders the turns player 1 first, then player 2, then any other id, each in level order.
        /// </summary>
        public void ValidateTurnResults(string player1Id, string player2Id)
        {
            TurnData.Sort((x, y) =>
            {
                int order = PlayerOrder(x.PlayerId, player1Id, player2Id).CompareTo(PlayerOrder(y.PlayerId, player1Id, player2Id));
                return order != 0 ? order : x.LevelNumber.CompareTo(y.LevelNumber);
            });
        }

        private static int PlayerOrder(string playerId, string player1Id, string player2Id)
        {
            if (playerId == player1Id)
            {
                return 0;
            }
            return playerId == player2Id ? 1 : 2;
        }

        public TurnBasedMatchFullGameTurnDataSorted GetSortedTurnData()
        {
            TurnBasedMatchFullGameTurnDataSorted sorted = new TurnBasedMatchFullGameTurnDataSorted();
            foreach (TurnBasedMatchTurnResultData turn in TurnData)
            {
                if (!sorted.FullGameTurnDataDict.ContainsKey(turn.PlayerId))
                {
                    sorted.FullGameTurnDataDict.Add(turn.PlayerId, new List<TurnBasedMatchTurnResultData>());
                }
                sorted.FullGameTurnDataDict[turn.PlayerId].Add(turn);
            }

            foreach (List<TurnBasedMatchTurnResultData> turns in sorted.FullGameTurnDataDict.Values)
            {
                turns.Sort((x, y) => x.LevelNumber.CompareTo(y.LevelNumber));
            }
            return sorted;
        }

        /// <summary>
        /// The player's strokes minus the other players' on the holes both have played: above 0 the
        /// player is behind.
        /// </summary>
        public int GetRelativeScoreForPlayerId(string playerId)
        {
            return GetRelativeValue(playerId, x => x.Strokes);
        }

        /// <summary>
        /// The player's points minus the other players' on the holes both have played: above 0 the
        /// player is ahead.
        /// </summary>
        public int GetRelativePointsForPlayerId(string playerId)
        {
            return GetRelativeValue(playerId, x => x.Points);
        }

        private int GetRelativeValue(string playerId, Func<TurnBasedMatchTurnResultData, int> value)
        {
            int relative = 0;
            foreach (TurnBasedMatchTurnResultData turn in TurnData)
            {
                if (turn.PlayerId == playerId)
                {
                    continue;
                }
                TurnBasedMatchTurnResultData own = TurnData.Find(x => x.PlayerId == playerId && x.LevelNumber == turn.LevelNumber);
                if (own != null)
                {
                    relative += value(own) - value(turn);
                }
            }
            return relative;
        }

        /// <summary>
        /// The player's golf score (strokes against par) over every hole played, as the score card
        /// writes a hole's.
        /// </summary>
        public string GetGolfScoreStringForPlayerId(string playerId, bool flag)
        {
            int golfScore = 0;
            foreach (TurnBasedMatchTurnResultData turn in TurnData.FindAll(x => x.PlayerId == playerId))
            {
                golfScore += UnityService<ScoreManager>.Instance.GetGolfScore(turn.LevelNumber, turn.Strokes);
            }
            return golfScore > 0 ? "+" + golfScore : golfScore.ToString();
        }

        public string GetGolfPointsStringForPlayerId(string playerId, bool flag)
        {
            int points = 0;
            foreach (TurnBasedMatchTurnResultData turn in TurnData.FindAll(x => x.PlayerId == playerId))
            {
                points += turn.Points;
            }
            return points.ToString();
        }
    }
}
