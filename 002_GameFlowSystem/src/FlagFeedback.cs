using UnityEngine;

/// <summary>
/// The flag feedback shown over the hole while a putt waits and is pulled.
/// </summary>
public class FlagFeedback : ManagerSingleton<FlagFeedback>
{
    public GameObject Root;

    public void Open()
    {
        Root.SetActive(true);
    }

    public void Close()
    {
        Root.SetActive(false);
    }
}
