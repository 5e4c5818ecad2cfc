using UnityEngine;

/// <summary>
/// The golfer customization menu.
/// </summary>
public class MyGolferMenu : MonoBehaviour
{
    public enum FocusMenuType
    {
    }
}
