using System;
using System.Collections.Generic;

/// <summary>
/// Helpers shared by the menus.
/// </summary>
public static class Utilities
{
    private static Random _random = new Random();

    public static bool TopUIDirty { get; set; }

    public static void SetTopUIDirty()
    {
        TopUIDirty = true;
    }

    /// <summary>
    /// Shows a player's rank in the label and its medal in the sprite.
    /// </summary>
    public static void DisplayCharacterRank(int rank, UILabel rankLabel, UISprite medalSprite)
    {
        rankLabel.text = rank.ToString();
        medalSprite.spriteName = RankedPlayDataSettings.Instance.GetRankData(rank).MedalSpriteName;
    }

    public static void Shuffle<T>(IList<T> list)
    {
        for (int i = list.Count - 1; i > 0; i--)
        {
            int j = _random.Next(i + 1);
            T item = list[i];
            list[i] = list[j];
            list[j] = item;
        }
    }
}
