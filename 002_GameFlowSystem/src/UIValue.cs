using UnityEngine;

/// <summary>
/// A debug menu value: a label that can be shown or hidden.
/// </summary>
public class UIValue : MonoBehaviour
{
    public UILabel ValueLabel;

    public void SetValue(string value)
    {
        ValueLabel.text = value;
    }

    public void Activate()
    {
        gameObject.SetActive(true);
    }

    public void Deactivate()
    {
        gameObject.SetActive(false);
    }
}
