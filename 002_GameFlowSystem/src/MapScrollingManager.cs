using System;
using UnityEngine;

/// <summary>
/// Scrolls the course map; the map's objects below it answer the UpdateMapInfo and UpdateUnlockMapInfo messages.
/// </summary>
public class MapScrollingManager : MonoBehaviour
{
    public static MapScrollingManager Instance { get; private set; }

    private void Awake()
    {
        Instance = this;
    }

    private void OnDestroy()
    {
        if (Instance == this)
            Instance = null;
    }

    public void InitMapScrollingManager()
    {
        throw new NotImplementedException();
    }

    public void EnableMapCollider(bool enable)
    {
        throw new NotImplementedException();
    }
}
