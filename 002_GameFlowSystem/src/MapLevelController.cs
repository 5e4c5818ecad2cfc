using System;
using UnityEngine;

/// <summary>
/// One hole's button on the course map, with the pictures of the friends who reached it.
/// </summary>
public class MapLevelController : MonoBehaviour
{
    public LevelInfo CurrentLevelInfo;

    public void Unlock(bool unlock, bool animate)
    {
        throw new NotImplementedException();
    }

    public void UpdateLevelInfo(LevelInfo levelInfo)
    {
        throw new NotImplementedException();
    }

    public void RefreshFriendsProgression()
    {
        throw new NotImplementedException();
    }

    public void RemoveFriendsProgression()
    {
        throw new NotImplementedException();
    }

    public void DisableButtonCallback(bool disable)
    {
        throw new NotImplementedException();
    }

    public void DisableTweener(bool disable)
    {
        throw new NotImplementedException();
    }
}
