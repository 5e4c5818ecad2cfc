using System.Collections;
using UnityEngine;

/// <summary>
/// One row of a short leaderboard on screen.
/// </summary>
public class ShortLeaderboardDisplayItemBase : MonoBehaviour
{
    public UILabel NameLabel;
    public UITexture AvatarTexture;
    public GameObject Highlight;
    public GameObject Mark;

    public string GetName()
    {
        return NameLabel.text;
    }

    public void DisplayPlayerName(LeaderboardPlayerSlot slot)
    {
        NameLabel.text = slot.name;
    }

    /// <summary>
    /// The picture at the player's address replaces the default one; a player without one keeps it.
    /// </summary>
    public void DisplayPlayerAvatar(LeaderboardPlayerSlot slot)
    {
        if (!string.IsNullOrEmpty(slot.avatarURI))
        {
            StartCoroutine(LoadAvatar(slot.avatarURI));
        }
    }

    private IEnumerator LoadAvatar(string uri)
    {
        WWW www = new WWW(uri);
        yield return www;
        if (www.error == null)
        {
            AvatarTexture.material = new Material(AvatarTexture.material);
            AvatarTexture.material.mainTexture = www.texture;
        }
    }

    public void DisplayPlayerHighlighted(bool highlighted)
    {
        Highlight.SetActive(highlighted);
    }

    /// <summary>
    /// Marks a row the server appended after its top entries.
    /// </summary>
    public void DisplayMark(LeaderboardPlayerSlot slot)
    {
        Mark.SetActive(slot.appended);
    }
}
