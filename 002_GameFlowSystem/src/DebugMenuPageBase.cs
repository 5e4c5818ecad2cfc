/*
 * Gives the debug menu pages a shared base: an OnOpen each page overrides, plus helpers to
 * teleport the ball, mark the top UI dirty, ask the menu to close and step through a wrapping
 * index range. SpawnTo runs the reset sequence a new shot needs, so the ball can be placed at any
 * position mid-hole. The index helpers let pages cycle values with previous and next buttons.
 */
using UnityEngine;

public abstract class DebugMenuPageBase : MonoBehaviour
{
    public abstract void OnOpen();

    #region Helper Methods
    protected void SpawnTo(TerrainManager.GroundType groundType)
    {
        // Does nothing if the ball already sits on that ground type or no position of that type is
        // found; otherwise teleports there using the ground type's name.
        if (TerrainManager.Instance.IsCurrentGround(groundType))
            return;

        Vector3 pos;

        bool found = TerrainManager.Instance.FindPositionByGroundType(groundType, out pos);

        if (found)
        {
            SpawnTo(groundType.ToString(), pos);
        }
        else
        {
        }
    }

    protected void SpawnTo(string location, Vector3 pos)
    {
        // Stops the ball, records pos as this shot's end, then resets simulation, ball, terrain,
        // hole and HUD for the next shot; the ball is placed from EndPositionThisShot, so that
        // field must be set first.
        Ball.Instance.Stop(true);

        ManagerSingleton<SimulationStats>.Instance.BallIsSunk = false;
        ManagerSingleton<SimulationStats>.Instance.EndPositionThisShot = pos;

        ManagerSingleton<SimulationStats>.Instance.UpdateToHoleInfoThisShot();

        ManagerSingleton<SimulationManager>.Instance.ResetForNextShot();

        Ball.Instance.PrepareForNextShot(ManagerSingleton<SimulationStats>.Instance.EndPositionThisShot);
        TerrainManager.Instance.PrepareForNextShot();
        ManagerSingleton<SimulationManager>.Instance.PrepareForNextShot();

        ManagerSingleton<Hole>.Instance.PrepareForNextShot();

        ManagerSingleton<HUDController>.Instance.PrepareForNextShot();

        // If a mulligan was applied, reactivates the ground under the ball and clears the flag.
        if (ManagerSingleton<SimulationStats>.Instance.MulliganApplied)
        {
            TerrainManager.Instance.SetActiveCurrentGround(Ball.Instance);
            ManagerSingleton<SimulationStats>.Instance.MulliganApplied = false;
        }
    }

    protected void UpdateTopMenu()
    {
        Utilities.SetTopUIDirty();        
    }

    protected void CloseDebugMenu()
    {
        // Closing is deferred: this only sets FlagForClose on the DebugMenu.
        ManagerSingleton<DebugMenu>.Instance.FlagForClose = true;
    }

    /// <summary>
    /// Return the index that is before the param currentIndex, the currentIndex decrease
    /// </summary>
    protected int GetPrevIndex(int currentIndex, int totalCount, int startIndex = 0)
    {
        // Example with totalCount 27 and startIndex 1: 0 gives 1, 1 wraps to 26, 5 gives 4; values
        // at or above totalCount are only decremented, not clamped.
        if (currentIndex < startIndex)
        {
            return startIndex;
        }
        else if (currentIndex == startIndex)
        {
            return totalCount - 1;
        }
        else
        {
            return currentIndex - 1;
        }
    }

    /// <summary>
    /// Return the index that is after the param currentIndex, the currentIndex increase
    /// </summary>
    protected int GetNextIndex(int currentIndex, int totalCount, int startIndex = 0)
    {
        // Example with totalCount 4 and startIndex 0: 2 gives 3, 3 wraps to 0, and anything below
        // startIndex or at or above totalCount - 1 gives startIndex.
        if (currentIndex < startIndex)
        {
            return startIndex;
        }
        else if (currentIndex < totalCount - 1)
        {
            return currentIndex + 1;
        }
        else
        {
            return startIndex;
        }
    }
    #endregion
}
