using System;
using UnityEngine;

/// <summary>
/// One row of a short leaderboard on screen.
/// </summary>
public class ShortLeaderboardDisplayItemBase : MonoBehaviour
{
    public UILabel NameLabel;

    public string GetName()
    {
        return NameLabel.text;
    }

    public void DisplayPlayerName(LeaderboardPlayerSlot slot)
    {
        NameLabel.text = slot.name;
    }

    public void DisplayerPlayerAvatar(LeaderboardPlayerSlot slot)
    {
        throw new NotImplementedException();
    }

    public void DisplayPlayerHighlighted(bool highlighted)
    {
        throw new NotImplementedException();
    }

    public void DisplayMark(LeaderboardPlayerSlot slot)
    {
        throw new NotImplementedException();
    }
}
