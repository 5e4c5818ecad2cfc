/*
 * An empty entry type for a turn's PointActions list.
 */
namespace WWWPlayer
{
    public class TurnBasedMatchScoreInformation
    {
    }
}
