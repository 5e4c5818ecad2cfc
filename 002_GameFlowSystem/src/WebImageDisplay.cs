using System;
using UnityEngine;

/// <summary>
/// A player's picture loaded from the web, with an optional label showing the player's name.
/// </summary>
public class WebImageDisplay : MonoBehaviour
{
    public void BindNameLabel(UILabel nameLabel, float? maxWidth)
    {
        throw new NotImplementedException();
    }

    public void LoadFriendPicture(string playerId)
    {
        throw new NotImplementedException();
    }
}
