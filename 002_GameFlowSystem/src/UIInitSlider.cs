using UnityEngine;

/// <summary>
/// A debug menu slider whose value is set without notifying its handler.
/// </summary>
public class UIInitSlider : MonoBehaviour
{
    public float Value { get; private set; }

    public void InitSliderValue(float value)
    {
        Value = value;
    }
}
