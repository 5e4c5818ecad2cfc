using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Scrolls the course map; the map's objects below it answer the UpdateMapInfo and UpdateUnlockMapInfo messages.
/// Dragging works through the map's collider.
/// </summary>
public class MapScrollingManager : MonoBehaviour
{
    public static MapScrollingManager Instance { get; private set; }

    public Collider MapCollider;

    /// <summary>
    /// The map with its holes, moved to scroll.
    /// </summary>
    public Transform MapContent;

    private void Awake()
    {
        Instance = this;
    }

    private void OnDestroy()
    {
        if (Instance == this)
            Instance = null;
    }

    /// <summary>
    /// Centres the map on the hole at the saved map position (0 is the start of the map, at hole 1).
    /// </summary>
    public void InitMapScrollingManager()
    {
        List<MapLevelController> holes = MapMenu.Instance.LevelPrefabs;
        int position = UnityService<PersistentManager>.Instance.ProfilePlayerStats.LastMapPosition;
        Transform hole = holes[Mathf.Clamp(position - 1, 0, holes.Count - 1)].transform;
        MapContent.localPosition = -hole.localPosition;
    }

    public void EnableMapCollider(bool enable)
    {
        MapCollider.enabled = enable;
    }
}
