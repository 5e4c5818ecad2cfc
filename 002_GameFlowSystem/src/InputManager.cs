using UnityEngine;

/// <summary>
/// Holds the input objects of the scene; ScreenObject takes the touches on the whole screen.
/// </summary>
public class InputManager : MonoBehaviour
{
    public static InputManager Instance { get; private set; }

    public InputObject ScreenObject;

    private readonly InputObject.AssignedInputInfo _screenInput = new InputObject.AssignedInputInfo { Input = new InputObject.InputState() };

    private void Awake()
    {
        Instance = this;
    }

    /// <summary>
    /// A press anywhere is assigned to the screen for as long as it is held.
    /// </summary>
    private void Update()
    {
        InputController input = UnityService<InputController>.Instance;
        ScreenObject.AssignedInput.Remove(_screenInput);
        if (input.IsPressing)
        {
            _screenInput.Input.JustPressed = input.JustPressed;
            ScreenObject.AssignedInput.Add(_screenInput);
        }
    }
}
