using UnityEngine;

/// <summary>
/// The emotes: Menu is the list to pick one from, CurrentEmote the one shown.
/// </summary>
public class EmotesMenu : ManagerSingleton<EmotesMenu>
{
    public GameObject Menu;

    public GameObject CurrentEmote;

    /// <summary>
    /// A press goes to the golfer's aim unless the emote list is open.
    /// </summary>
    public bool CanAimWithGolfer()
    {
        return !Menu.activeSelf;
    }

    public bool IsCurrentEmoteOpen()
    {
        return CurrentEmote.activeSelf;
    }

    public void HideCurrentEmote()
    {
        CurrentEmote.SetActive(false);
    }
}
