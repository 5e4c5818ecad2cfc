/*
 * Match states; TurnBasedMatch itself keeps its status as a string.
 */
namespace WWWPlayer
{
    public enum TurnBasedMatchStatus
    {
        MATCH_ACTIVE,
        MATCH_AUTO_MATCHING
    }
}
