using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// One hole's button on the course map, with the pictures of the friends who reached it. A tap on an
/// unlocked hole picks it; the map sends UpdateMapInfo and UpdateUnlockMapInfo down to its holes.
/// </summary>
public class MapLevelController : MonoBehaviour
{
    public LevelInfo CurrentLevelInfo;
    public GameObject LockedGO;
    public GameObject[] Stars = new GameObject[0];
    public Animation UnlockAnim;
    public UITweener Tweener;
    public WebImageDisplay[] FriendPictures = new WebImageDisplay[0];

    private bool _isUnlocked = false;
    private bool _buttonCallbackDisabled = false;

    public bool IsUnlocked
    {
        get { return _isUnlocked; }
    }

    /// <summary>
    /// Unlocking records the hole as reached in the player's progression; animated, it is a new unlock:
    /// its animation plays and the player's picture moves on to it.
    /// </summary>
    public void Unlock(bool unlock, bool animate)
    {
        _isUnlocked = unlock;
        if (LockedGO != null)
        {
            LockedGO.SetActive(!unlock);
        }
        if (!unlock)
        {
            return;
        }

        int hole = CurrentLevelInfo.GetDisplayIndexForCurrentHole();
        int courseIndex = GameProgressionMapSettings.Instance.GetCourseIndexByLevelNumber(CurrentLevelInfo.LevelNumber);
        UnityService<PersistentManager>.Instance.ProfilePlayerScore.UnlockHole(courseIndex, hole);
        UnityService<PersistentManager>.Instance.Profile.FlagForSave(ProfileName.PlayerScore);
        if (animate)
        {
            if (UnlockAnim != null)
            {
                UnlockAnim.Play();
            }
            MapMenu.Instance.UnlockedFriendProgressionUpdate(hole);
        }
    }

    /// <summary>
    /// Shows the hole's stars: the objectives earned on it.
    /// </summary>
    public void UpdateLevelInfo(LevelInfo levelInfo)
    {
        CurrentLevelInfo = levelInfo;
        int earned = UnityService<PersistentManager>.Instance.ProfilePlayerScore.GetNbObjectivesEarnedPerLevel(levelInfo.LevelNumber);
        for (int i = 0; i < Stars.Length; i++)
        {
            Stars[i].SetActive(i < earned);
        }
    }

    private void UpdateMapInfo()
    {
        UpdateLevelInfo(CurrentLevelInfo);
    }

    private void UpdateUnlockMapInfo()
    {
        Unlock(CurrentLevelInfo.GetDisplayIndexForCurrentHole() <= UnityService<PersistentManager>.Instance.ProfilePlayerScore.GetLastUnlockedHoleInCurrentCourse(), false);
    }

    public void RefreshFriendsProgression()
    {
        List<KeyValuePair<string, string>> friends = MapMenu.Instance.RetrieveHoleFriends(CurrentLevelInfo.GetDisplayIndexForCurrentHole());
        for (int i = 0; i < FriendPictures.Length; i++)
        {
            bool shown = i < friends.Count;
            FriendPictures[i].gameObject.SetActive(shown);
            if (shown)
            {
                FriendPictures[i].LoadFriendPicture(friends[i].Key);
            }
        }
    }

    public void RemoveFriendsProgression()
    {
        foreach (WebImageDisplay picture in FriendPictures)
        {
            picture.gameObject.SetActive(false);
        }
    }

    public void DisableButtonCallback(bool disable)
    {
        _buttonCallbackDisabled = disable;
    }

    public void DisableTweener(bool disable)
    {
        if (Tweener != null)
        {
            Tweener.enabled = !disable;
        }
    }

    /// <summary>
    /// NGUI's click on the hole's button.
    /// </summary>
    private void OnClick()
    {
        if (_isUnlocked && !_buttonCallbackDisabled)
        {
            MapMenu.Instance.OnLevelButtonClicked(CurrentLevelInfo);
        }
    }
}
