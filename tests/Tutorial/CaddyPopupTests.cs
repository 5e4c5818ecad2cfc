/*
 * Tests the caddy popup on the tutorial course: its localized text, height and position, opening
 * delay, queue of waiting messages and callback; then a popup attaching to a UI camera, and an
 * image button driven through ButtonInfo. The first test uses the course and the Tap helper of
 * TutorialScene; the second builds its own cameras and UI root.
 */
using UnityEngine;
using Xunit;

/// <summary>
/// The caddy's popup, built from its view GUI/Popup/CaddyPopupFTUE, and the popup helpers.
/// </summary>
public class CaddyPopupTests : TutorialScene
{
    [Fact]
    public void TheCaddySaysTheLocalizedMessageAfterItsDelayAndATapHidesItCallsBackAndShowsTheNextInTurn()
    {
        BuildCourse();
        CaddyPopup caddy = CaddyPopup.Instance;
        // The root's height of 1136 drives the positions below: half of it less 280 gives 288 for
        // the top and -288 for the bottom.
        Assert.Equal(1136, caddy.transform.parent.GetComponent<UIRoot>().activeHeight);
        int calls = 0;
        caddy.Callback = () => calls++;
        caddy.ShowMessage("id_ftue_pull_aim_fairway", CaddyPopup.DisplayHeightPosition.MiddleTop, true, 0.6f);
        Assert.Equal(Text("id_ftue_pull_aim_fairway"), caddy.MessageLabel.text);
        // 34 glyphs of half the font size (32) on a line of 520: two lines.
        Assert.Equal(2, caddy.MessageLabel.maxLineCount);
        // Two lines of 32 plus 280 give a background height of 344.
        Assert.Equal(2 * 32 + 280, caddy.Background.transform.localScale.y);
        Assert.Equal(1136 / 2 - 280, caddy.transform.localPosition.y);

        // After 11 frames the popup has not opened yet, so the tap that follows changes nothing.
        PlayerLoop.Run(11);
        // A tap before it opens is ignored.
        Tap();
        Assert.False(caddy.IsPanelEnable);
        // After 20 frames in all it is open and mid-scale, with the callback not yet called; 10
        // more frames bring it to full size.
        PlayerLoop.Run(9);
        Assert.True(caddy.IsPanelEnable);
        Assert.Equal(0, calls);
        Assert.InRange(caddy.transform.localScale.x, 0.05f, 0.95f);
        PlayerLoop.Run(10);
        Assert.Equal(Vector3.one, caddy.transform.localScale);

        // Messages while one is shown wait their turn; each tap shows the next one, centred.
        caddy.ShowMessage("id_ftue_keep_going", CaddyPopup.DisplayHeightPosition.None);
        caddy.ShowMessage("id_ftue_pull_use_grid", CaddyPopup.DisplayHeightPosition.None);
        // Queued messages do not replace the text on screen.
        Assert.Equal(Text("id_ftue_pull_aim_fairway"), caddy.MessageLabel.text);
        Tap();
        // The first tap calls the callback once; the taps on the queued messages below do not call
        // it again.
        Assert.Equal(1, calls);
        PlayerLoop.Run(20);
        Assert.True(caddy.IsDisplay);
        Assert.Equal(Text("id_ftue_keep_going"), caddy.MessageLabel.text);
        // With no height position the popup sits at y 40.
        Assert.Equal(40f, caddy.transform.localPosition.y);
        Tap();
        PlayerLoop.Run(20);
        Assert.Equal(Text("id_ftue_pull_use_grid"), caddy.MessageLabel.text);
        Tap();
        PlayerLoop.Run(20);
        // After the last queued message the popup is hidden, its panel disabled and its scale
        // zero.
        Assert.False(caddy.IsPopupShowing);
        Assert.False(caddy.IsPanelEnable);
        Assert.Equal(Vector3.zero, caddy.transform.localScale);
        Assert.Equal(1, calls);

        // With false as the third argument, a later tap leaves the message on screen.
        caddy.ShowMessage("id_ftue_tutorial_complete", CaddyPopup.DisplayHeightPosition.Bottom, false);
        Assert.Equal(-1136 / 2 + 280, caddy.transform.localPosition.y);
        PlayerLoop.Run(20);
        Tap();
        Assert.True(caddy.IsDisplay);
    }

    [Fact]
    public void APopupAttachesToTheDeepestUICameraAndAnImageButtonShowsHidesAndEnablesWithItsIcon()
    {
        // Two plain cameras, one deeper than the UI camera, which is a child of the UI root on the
        // game UI layer with depth 1.
        new GameObject("World", typeof(Camera)).GetComponent<Camera>().depth = 0;
        new GameObject("Deeper", typeof(Camera)).GetComponent<Camera>().depth = 5;
        GameObject root = new GameObject("UI Root", typeof(UIRoot));
        root.GetComponent<UIRoot>().manualHeight = 768;
        GameObject uiCam = new GameObject("UICamera", typeof(Camera));
        uiCam.layer = GameConst.kGameUILayer;
        uiCam.transform.parent = root.transform;
        uiCam.GetComponent<Camera>().depth = 1;
        GameObject popup = new GameObject("Popup", typeof(CaddyPopup));
        GameObject child = new GameObject("Content");
        child.transform.parent = popup.transform;
        child.transform.localPosition = new Vector3(0f, 0f, -5f);

        // The popup must be parented to the UI-layer camera, not to the deeper plain camera.
        Assert.True(popup.GetComponent<CaddyPopup>().AttachToActiveUICam());
        Assert.Same(uiCam.transform, popup.transform.parent);
        Vector3 centre = uiCam.GetComponent<Camera>().ScreenToWorldPoint(new Vector3(Screen.width / 2, Screen.height / 2, 0.33f));
        Assert.Equal(centre.x, popup.transform.position.x, 3);
        Assert.Equal(centre.y, popup.transform.position.y, 3);
        Assert.Equal(0.33f + 6f, popup.transform.localPosition.z, 3);
        // Scale is the root's manual height over 1136, that is 768/1136, about 0.676, on x and y.
        Assert.Equal(new Vector3(768f / 1136f, 768f / 1136f, 1f), popup.transform.localScale);

        GameObject button = new GameObject("Ok", typeof(UIImageButton));
        button.transform.parent = root.transform;
        UILabel label = new GameObject("Label", typeof(UILabel)).GetComponent<UILabel>();
        label.transform.parent = button.transform;
        // The label is at x 5 while Init runs and then moved to 0; ShowButton puts it back at 5.
        label.transform.localPosition = new Vector3(5f, 0f, 0f);
        label.maxScaleWhenShrinkToFit = 40f;
        GameObject icon = new GameObject("Icon", typeof(UISprite));
        icon.transform.parent = button.transform;
        ButtonInfo info = new ButtonInfo();
        info.Init(root.transform, "Ok");
        label.transform.localPosition = Vector3.zero;

        // The key "ok" shows as "OK"; the line count comes from the argument 2.
        info.ShowButton("ok", 2, true);
        Assert.True(button.activeSelf);
        Assert.Equal("OK", label.text);
        Assert.Equal(new Vector3(5f, 0f, 0f), label.transform.localPosition);
        Assert.Equal(2, label.maxLineCount);
        // The label's shrink scale drops from 40 to 20 and stays 20 when the button is shown
        // again.
        Assert.Equal(20f, label.maxScaleWhenShrinkToFit);
        info.ShowButton("ok", 2, true);
        Assert.Equal(20f, label.maxScaleWhenShrinkToFit);
        Assert.False(icon.activeSelf);
        info.ShowIcon("coin");
        Assert.True(icon.activeSelf);
        Assert.Equal("coin", icon.GetComponent<UISprite>().spriteName);
        // Enable with 1 leaves the button enabled; with 2 it is disabled and the icon dimmed to
        // half alpha.
        info.Enable(1, false);
        Assert.True(button.GetComponent<UIImageButton>().isEnabled);
        info.Enable(2, false);
        Assert.False(button.GetComponent<UIImageButton>().isEnabled);
        Assert.Equal(0.5f, icon.GetComponent<UISprite>().alpha);
        // Hiding deactivates the button and zeroes its scale.
        info.HideButton();
        Assert.False(button.activeSelf);
        Assert.Equal(Vector3.zero, button.transform.localScale);
    }
}
