using UnityEngine;

/// <summary>
/// The player's touch or mouse press of this frame, in screen pixels.
/// </summary>
public class InputController : UnityService<InputController>
{
    public bool JustPressed { get; private set; }

    public bool IsPressing { get; private set; }

    public bool HasDoubleClicked { get; private set; }

    public Vector2 PressPosition { get; private set; }

    public Vector2 PressStartPosition { get; private set; }
}
