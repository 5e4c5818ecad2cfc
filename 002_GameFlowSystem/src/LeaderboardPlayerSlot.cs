/*
 * Holds one leaderboard row: rank, player id and name, two nullable values, avatar URI and an
 * appended flag. The widget creates slots from online entries or local progress, ranks and sorts
 * them, and can overwrite their values from a reference list through IsMismatched and Copy.
 */
using UnityEngine;

public class LeaderboardPlayerSlot
{
    public int? rank;
    public string id;
    public string name;
    public int? value1;
    public int? value2;
    public string avatarURI;
    public bool appended;

    public LeaderboardPlayerSlot()
    {
        Reset();
    }

    /// <summary>
    /// A rank is kept only when both values exist. If either value is null, rank becomes null and
    /// IsRankValid is false.
    /// </summary>
    public LeaderboardPlayerSlot(int? inRank, string inId, string inName, int? inValue1, int? inValue2, string inAvatarURI, bool inAppended)
    {
        id = inId;
        name = inName;
        value1 = inValue1;
        value2 = inValue2;
        avatarURI = inAvatarURI;

        if (value1 != null && value2 != null)
        {
            rank = inRank;
        }
        else
        {
            rank = null;
        }

        appended = inAppended;
    }

    /// <summary>
    /// id is not copied, and rank is set to -1, so the list must be ranked again after copying.
    /// </summary>
    public void Copy(LeaderboardPlayerSlot slot)
    {
        if (slot == null)
        {
            return;
        }

        name = slot.name;
        value1 = slot.value1;
        value2 = slot.value2;
        avatarURI = slot.avatarURI;
        appended = slot.appended;
        ResetRank();
    }

    /// <summary>
    /// Only the values and the appended flag are compared; name, id and rank are ignored.
    /// </summary>
    public bool IsMismatched(LeaderboardPlayerSlot slot)
    {
        return value1 != slot.value1 || value2 != slot.value2 || appended != slot.appended;
    }

    public bool HasValues()
    {
        return value1 != null && value2 != null;
    }

    public bool IsRankValid()
    {
        return rank != null && rank > 0;
    }

    /// <summary>
    /// The values become -1, not null, so HasValues is true after a reset.
    /// </summary>
    public void Reset()
    {
        name = string.Empty;
        value1 = -1;
        value2 = -1;
        rank = -1;
        id = string.Empty;
        avatarURI = string.Empty;
        appended = false;
    }

    public void ResetRank()
    {
        rank = -1;
    }
}
