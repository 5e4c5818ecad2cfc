/// <summary>
/// A debug menu slider whose value is set without notifying its handler.
/// </summary>
public class UIInitSlider : UISlider
{
    public void InitSliderValue(float value)
    {
        mValue = value;
    }
}
