using UnityEngine;

/// <summary>
/// The player's touch or mouse press of this frame, in screen pixels.
/// </summary>
public class InputController : UnityService<InputController>
{
    /// <summary>
    /// A press that starts within this many seconds of the previous press start is a double click.
    /// </summary>
    public float DoubleClickTime = 0.3f;

    private float _lastPressTime = float.MinValue;

    public bool JustPressed { get; private set; }

    public bool IsPressing { get; private set; }

    public bool HasDoubleClicked { get; private set; }

    public Vector2 PressPosition { get; private set; }

    public Vector2 PressStartPosition { get; private set; }

    public override void Update()
    {
        bool pressing = Input.GetMouseButton(0);
        JustPressed = pressing && !IsPressing;
        IsPressing = pressing;
        HasDoubleClicked = false;
        if (pressing)
        {
            PressPosition = new Vector2(Input.mousePosition.x, Input.mousePosition.y);
        }
        if (JustPressed)
        {
            PressStartPosition = PressPosition;
            // The second press of a double click does not start another one.
            HasDoubleClicked = Time.time - _lastPressTime <= DoubleClickTime;
            _lastPressTime = HasDoubleClicked ? float.MinValue : Time.time;
        }
    }
}
