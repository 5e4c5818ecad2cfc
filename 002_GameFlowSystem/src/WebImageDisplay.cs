using System.Collections;
using UnityEngine;

/// <summary>
/// A player's picture loaded from the web, with an optional label showing the player's name. The player's
/// info (name, picture address) comes from the server.
/// </summary>
public class WebImageDisplay : MonoBehaviour
{
    public UITexture Picture;

    private UILabel _nameLabel;

    public void BindNameLabel(UILabel nameLabel, float? maxWidth)
    {
        _nameLabel = nameLabel;
        if (maxWidth.HasValue)
        {
            _nameLabel.lineWidth = (int)maxWidth.Value;
        }
    }

    public void LoadFriendPicture(string playerId)
    {
        FetchPlayerInfoRequest request = new FetchPlayerInfoRequest();
        request.SetupRequest(playerId);
        request.OnCompleted += OnFetchPlayerInfoComplete;
        UnityService<WWWManager>.Instance.Commit(request);
    }

    private void OnFetchPlayerInfoComplete(RequestResult result, FetchPlayerInfoRequest request)
    {
        // The display may be gone by the time the server answers.
        if (result != RequestResult.Success || this == null)
        {
            return;
        }
        if (_nameLabel != null)
        {
            _nameLabel.text = request.ResponsePlayer.Name;
        }
        if (!string.IsNullOrEmpty(request.ResponsePlayer.AvatarImageUrl) && gameObject.activeInHierarchy)
        {
            StartCoroutine(LoadPicture(request.ResponsePlayer.AvatarImageUrl));
        }
    }

    private IEnumerator LoadPicture(string url)
    {
        WWW www = new WWW(url);
        yield return www;
        if (www.error == null && Picture != null)
        {
            Picture.material = new Material(Picture.material);
            Picture.material.mainTexture = www.texture;
        }
    }
}
