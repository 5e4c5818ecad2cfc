using System;
using System.Collections.Generic;

namespace WWWPlayer
{
    /// <summary>
    /// A versus match as the server lists it. MatchStatus is "Opened" (waiting for an opponent),
    /// "WaitingInvitees" (waiting for invited players) or "Closed" (under way or over).
    /// Player 1 is the first entry of PlayersStatus and player 2 the second.
    /// </summary>
    public class TurnBasedMatch
    {
        public string Id = string.Empty;
        public string MatchStatus = string.Empty;
        public string PendingPlayerId = string.Empty;
        public List<TurnBasedPlayerStatus> PlayersStatus = new List<TurnBasedPlayerStatus>();
        public List<TurnBasedParticipant> Participants = new List<TurnBasedParticipant>();
        public DateTime Timestamp;
        public int GameTypeId;
        public bool Ranked;
        public bool Rematch;
        public bool IsFriendlyBettingGame;
        public TurnBasedMatchCreationData CustomData = new TurnBasedMatchCreationData();
        public TurnBasedMatchGameDataContainer Data = new TurnBasedMatchGameDataContainer();
        public TurnBasedMatchSummary Summary = new TurnBasedMatchSummary();

        public bool IsRankedMatch()
        {
            return Ranked;
        }

        public bool IsFriendlyMatch()
        {
            return !Ranked;
        }

        public bool IsRematch()
        {
            return Rematch;
        }

        public string GetPlayer1Id()
        {
            return GetPlayerId(0);
        }

        public string GetPlayer2Id()
        {
            return GetPlayerId(1);
        }

        private string GetPlayerId(int index)
        {
            return index < PlayersStatus.Count ? PlayersStatus[index].IdPlayer : string.Empty;
        }

        public int GetPlayer1Rank()
        {
            return GetPlayerRank(0);
        }

        public int GetPlayer2Rank()
        {
            return GetPlayerRank(1);
        }

        /// <summary>
        /// Ranks are recorded in the game data on each player's first hole, player 1 first; 0 until then.
        /// </summary>
        private int GetPlayerRank(int index)
        {
            List<int> ranks = Data.Data.PlayerRankLevels;
            return index < ranks.Count ? ranks[index] : 0;
        }

        public string GetOpponentPlayerId()
        {
            TurnBasedPlayerStatus opponent = PlayersStatus.Find(x => x.IdPlayer != WWWCache.Instance.LoginUserId);
            return opponent != null ? opponent.IdPlayer : string.Empty;
        }

        /// <summary>
        /// The players listed in the match who take no turns in it (not among its participants).
        /// </summary>
        public List<TurnBasedPlayerStatus> GetParticipantsToIgnore()
        {
            return PlayersStatus.FindAll(x => !Participants.Exists(p => p.IdPlayer == x.IdPlayer));
        }

        /// <summary>
        /// The participant after the player's own in turn order, wrapping round to the first.
        /// </summary>
        public string GetNextParticipantIdFromPlayerId(string playerId)
        {
            if (Participants.Count == 0)
            {
                return string.Empty;
            }
            int index = Participants.FindIndex(x => x.IdPlayer == playerId);
            return Participants[(index + 1) % Participants.Count].IdParticipant;
        }

        public string GetPlayerIdFromParticipantId(string participantId)
        {
            TurnBasedParticipant participant = Participants.Find(x => x.IdParticipant == participantId);
            return participant != null ? participant.IdPlayer : string.Empty;
        }

        /// <summary>
        /// 1-based position of the level in LevelsToPlay; 0 when it is not one of them.
        /// </summary>
        public int GetLevelOrderInMatch(int levelNumber)
        {
            return CustomData.LevelsToPlay.IndexOf(levelNumber) + 1;
        }
    }
}
