using System.Collections;
using UnityEngine;

/// <summary>
/// A player's picture loaded from the web, with an optional label showing the player's name.
/// </summary>
public class WebImageDisplay : MonoBehaviour
{
    public UITexture Picture;

    private UILabel _nameLabel;
    private float? _maxWidth;

    /// <summary>
    /// The label that shows the name of the player loaded next, kept within maxWidth pixels when given.
    /// </summary>
    public void BindNameLabel(UILabel nameLabel, float? maxWidth)
    {
        _nameLabel = nameLabel;
        _maxWidth = maxWidth;
    }

    /// <summary>
    /// Asks the server for the player, then shows the name and loads the picture from the player's
    /// avatar address. No player id, nothing to load.
    /// </summary>
    public void LoadFriendPicture(string playerId)
    {
        if (string.IsNullOrEmpty(playerId))
        {
            return;
        }
        FetchPlayerInfoRequest request = new FetchPlayerInfoRequest();
        request.SetupRequest(playerId);
        request.OnCompleted += OnFetchPlayerInfoCompleted;
        UnityService<WWWManager>.Instance.Commit(request);
    }

    private void OnFetchPlayerInfoCompleted(RequestResult result, FetchPlayerInfoRequest request)
    {
        // The display may be gone by the time the server answers.
        if (this == null || result != RequestResult.Success)
        {
            return;
        }
        if (_nameLabel != null)
        {
            _nameLabel.text = request.ResponsePlayer.Name;
            if (_maxWidth.HasValue)
            {
                _nameLabel.lineWidth = (int)_maxWidth.Value;
            }
        }
        if (Picture != null && !string.IsNullOrEmpty(request.ResponsePlayer.AvatarImageUrl))
        {
            StartCoroutine(LoadPicture(request.ResponsePlayer.AvatarImageUrl));
        }
    }

    private IEnumerator LoadPicture(string url)
    {
        WWW www = new WWW(url);
        yield return www;
        if (www.error == null)
        {
            Picture.material.mainTexture = www.texture;
        }
    }
}
