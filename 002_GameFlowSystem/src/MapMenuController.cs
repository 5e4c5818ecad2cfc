using System;
using System.Collections.Generic;

/// <summary>
/// Prepares the course map's hole buttons when the map menu starts.
/// </summary>
public class MapMenuController : UnityService<MapMenuController>
{
    public void InitMapMenu(List<MapLevelController> levels)
    {
        throw new NotImplementedException();
    }
}
