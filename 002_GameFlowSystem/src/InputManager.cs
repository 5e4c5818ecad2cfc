using UnityEngine;

/// <summary>
/// Holds the input objects of the scene; ScreenObject takes the touches on the whole screen.
/// </summary>
public class InputManager : MonoBehaviour
{
    public static InputManager Instance { get; private set; }

    public InputObject ScreenObject;

    private void Awake()
    {
        Instance = this;
    }
}
