using UnityEngine;

/// <summary>
/// The in-game pause menu.
/// </summary>
public class PauseMenu : ManagerSingleton<PauseMenu>
{
    public GameObject Objectives;

    public void ShowObjectives(bool show)
    {
        Objectives.SetActive(show);
    }
}
