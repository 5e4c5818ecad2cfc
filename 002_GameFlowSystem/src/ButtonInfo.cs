/*
 * Wraps one named child button of a popup together with its optional label and "Icon" sprite. Init
 * must run first, since it resolves every reference the other methods use. ShowButton then fills
 * and reveals the button and records its index, and Enable acts only on the button whose stored
 * index matches.
 */
using UnityEngine;

public class ButtonInfo
{
    public UIImageButton Button;
    public UILabel Label;
    public Vector3 LabelPos = Vector3.zero;
    public float LabelMaxScale;
    public UISprite Icon;
    public int Index;

    private Transform _buttonTransform;

    /// <summary>
    /// Label and icon are optional; LabelPos and LabelMaxScale keep the authored label position and
    /// maximum scale so ShowButton can restore them.
    /// </summary>
    public void Init(Transform transform, string buttonName)
    {
        // The child named buttonName must exist and carry a UIImageButton, as both results are
        // used without a null check.
        _buttonTransform = transform.FindChild( buttonName );
        Button = _buttonTransform.GetComponent<UIImageButton>();
        Label = Button.gameObject.GetComponentInChildren<UILabel>();

        if (Label != null)
        {
            LabelPos = Label.transform.localPosition;
            LabelMaxScale = Label.maxScaleWhenShrinkToFit;
        }

        Transform iconTransform = Button.transform.FindChild("Icon");
        if (iconTransform != null)
        {
            Icon = iconTransform.GetComponent<UISprite>();
        }
    }

    public void ClearReferences()
    {
        Button = null;
        Icon = null;
    }

    public void ShowButton( string buttonText, int buttonIndex, bool buttontextOnTwoLine = false )
    {
        _buttonTransform.gameObject.SetActive(true);
        _buttonTransform.localScale = Vector3.one;
        Button.gameObject.SetActive(true);

        if ( Label != null )
        {
            // Only the two-line case changes these; otherwise the label keeps whatever line count
            // and max scale it already had. A LabelMaxScale of 40 becomes 20 on two lines.
            if (buttontextOnTwoLine)
            {
                Label.maxLineCount = 2;
                Label.maxScaleWhenShrinkToFit = LabelMaxScale / 2;
            }

            Label.text = buttonText.ToUpper( );
            Label.transform.localPosition = LabelPos;
        }

        if (Icon != null)
        {
            // The icon is hidden on every show; ShowIcon must be called afterwards to reveal it.
            Icon.gameObject.SetActive(false);
        }

        Index = buttonIndex;
    }

    public void HideButton()
    {
        _buttonTransform.gameObject.SetActive(false);
        // Scale is zeroed along with deactivation, and ShowButton restores it to one.
        _buttonTransform.localScale = Vector3.zero;
    }

    public void ShowIcon(string spriteName)
    {
        if (Icon != null && !string.IsNullOrEmpty(spriteName))
        {
            Icon.gameObject.SetActive(true);
            Icon.spriteName = spriteName;
        }
    }

    public void Enable(int index, bool enabled)
    {
        if (Index == index)
        {
            Button.isEnabled = enabled;
            if (Icon != null && Icon.gameObject.activeInHierarchy)
            {
                // A disabled button dims a visible icon to half alpha; a hidden icon is left
                // alone.
                Icon.alpha = enabled ? 1f : 0.5f;
            }
        }
    }
}
