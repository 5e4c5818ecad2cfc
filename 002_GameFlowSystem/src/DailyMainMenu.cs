using UnityEngine;

/// <summary>
/// The dailies menu.
/// </summary>
public class DailyMainMenu : MonoBehaviour
{
    public enum DailyMenuType
    {
    }
}
