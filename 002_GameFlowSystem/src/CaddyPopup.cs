/*
 * Shows one localised message at a time in a lazily created singleton popup, queueing keys that
 * arrive while another message is on screen. ShowMessage localises the key, sizes the background
 * to the text's estimated line count and places the popup at one of several heights. It then
 * starts an open scale tween after an optional delay. While the popup is displayed and not
 * blocked, LateUpdate watches for a fresh press and hides it when hideOnClick was set. Hide runs
 * the one-shot Callback and tweens the scale to zero, then either shows the next queued key or
 * turns the panel off.
 */
using UnityEngine;
using System.Collections;
using Holoville.HOTween;
using System.Collections.Generic;

/// <summary>
/// Popup des messages du caddy, par dessus tout le reste.
/// </summary>
public class CaddyPopup : BasePopup
{
    private const string kTag = "Caddy";
    public const float Duration = 0.1f;

    public enum DisplayHeightPosition
    {
        None = -1,
        Bottom,
        MiddleBottom,
        Center,
        MiddleTop,
        Top,
    }

    /// <summary>
    /// Get instance, singleton
    /// </summary>
    private static CaddyPopup _instance = null;

    public static CaddyPopup Instance
    {
        get
        {
            if (_instance == null)
            {
                // Created on first access from a Resources prefab; the component is looked up
                // among the prefab's children.
                GameObject caddyPopupObject = Instantiate(Resources.Load("GUI/Popup/CaddyPopupFTUE", typeof(GameObject))) as GameObject;

                if (caddyPopupObject == null)
                {
                    Debug.LogError("CaddyPopup Prefab is not found!");
                }

                _instance = caddyPopupObject.GetComponentInChildren<CaddyPopup>();

                if (_instance == null)
                {
                    Debug.LogError("CaddyPopup script component is not found in prefab!");
                }
            }
            return _instance;
        }
    }

    /// <summary>
    /// Place where we'll put the message
    /// </summary>
    public UILabel MessageLabel;

    public UISprite Background;

    public UIPanel Panel;

    public float TransitionTime = 0.3f;
    public EaseType TransitionEaseOpen;
    public EaseType TransitionEaseClose;
    public float TimeToBlockInputAfterShow;

    [Header("Debug")]
    public bool ShowLog;

    public System.Action Callback;

    private UIRoot _UIRoot;
    private InputObject _screen;
    /// <summary>
    /// _isDisplayed drops as soon as Hide starts, while _isPopupShowing stays true until the close
    /// tween ends with nothing queued, so IsDisplay and IsPopupShowing differ during the close
    /// animation.
    /// </summary>
    bool _isDisplayed = false;
    bool _blockInput = false;

    bool _hideOnClick = false;

    public bool IsDisplay
    {
        get { return _isDisplayed; }
    }

    private bool _isPopupShowing = false;
    public bool IsPopupShowing
    {
        get
        {
            return _isPopupShowing;
        }
    }

    public bool IsPanelEnable
    {
        get
        {
            return Panel.enabled;
        }
    }

    private int _yMinimumOffset = 135;
    private int _yOffset = 140;

    /// <summary>
    /// Holds raw localisation keys; each is localised only when it is dequeued and shown.
    /// </summary>
    private Queue<string> Messages = new Queue<string>();

    void Awake()
    {
        // Set window off
        transform.localScale = Vector3.zero;

        // The parent UIRoot's activeHeight is needed for every placement except None and Center.
        _UIRoot = NGUITools.FindInParents<UIRoot>(gameObject);
    }

    private void LateUpdate()
    {
        if (_isDisplayed && !_blockInput)
        {
            DetectSwiping();
        }
    }

    /// <summary>
    /// Show the caddy with the message
    /// </summary>
    /// <param name="msg">message from Localization</param>
    /// <param name="displayPosition">where on the screen should the popup be, at which height</param>
    public void ShowMessage(string msg, DisplayHeightPosition displayPosition = DisplayHeightPosition.Center, bool hideOnClick = true, float delay = 0f)
    {
        // Queue the message to be displayed: one shown while another is displayed waits its turn.
        if (_isDisplayed)
        {
            Messages.Enqueue(msg);
            return;
        }

        string text = Localization.instance.Get(msg);
        _hideOnClick = hideOnClick;

        Display(delay);

        // Calculate the number of line
        Vector2 printedSize = MessageLabel.font.CalculatePrintedSize(text, false, UIFont.SymbolStyle.None);
        // Estimated lines are the printed width times the max scale over the line width, rounded
        // up. Width 10, scale 30 and line width 200 give 300 / 200 = 1.5, so 2 lines and a
        // background height of max(2 * 30 + 280, 135) = 340.
        int lineCount = Mathf.CeilToInt(printedSize.x * MessageLabel.maxScaleWhenShrinkToFit / MessageLabel.lineWidth);
        MessageLabel.maxLineCount = lineCount;
        Background.transform.localScale = new Vector3(Background.transform.localScale.x, Mathf.Max(lineCount * MessageLabel.maxScaleWhenShrinkToFit + _yOffset * 2, _yMinimumOffset), Background.transform.localScale.z);

        int yOffset = this._yOffset;
        MessageLabel.text = text;

        switch (displayPosition)
        {
            case DisplayHeightPosition.None:
                break;
            case DisplayHeightPosition.Bottom:
                {
                    // With activeHeight 1136, Bottom puts the centre at -568 + 280 = -288,
                    // MiddleBottom at -284 + 140 = -144, MiddleTop at 288 and Top at 568 - 161 =
                    // 407. Center is fixed at 40 and None keeps the current position.
                    transform.localPosition = new Vector3(0, -_UIRoot.activeHeight / 2 + yOffset * 2, transform.localPosition.z);
                    break;
                }
            case DisplayHeightPosition.MiddleBottom:
                {
                    transform.localPosition = new Vector3(0, -_UIRoot.activeHeight / 4 + yOffset, transform.localPosition.z);
                    break;
                }
            case DisplayHeightPosition.Center:
                {
                    transform.localPosition = new Vector3(0, 40, transform.localPosition.z);
                    break;
                }
            case DisplayHeightPosition.MiddleTop:
                {
                    transform.localPosition = new Vector3(0, _UIRoot.activeHeight / 2 - yOffset * 2, transform.localPosition.z);
                    break;
                }
            case DisplayHeightPosition.Top:
                {
                    transform.localPosition = new Vector3(0, _UIRoot.activeHeight / 2 - yOffset * 1.15F, transform.localPosition.z);
                    break;
                }
        }

        _isDisplayed = true;
        _isPopupShowing = true;

        BlockInput();

        Log("Showing caddy, with queued messages " + Messages.Count);
    }

    private void Display(float delay)
    {
        // With no delay the coroutine runs to its end inside this call, so the panel is enabled
        // and the tween started before ShowMessage goes on.
        StartCoroutine(ShowPopupEnum(delay));
    }

    /// <summary>
    /// The panel is enabled only after the delay, and scale is reset so the open tween always
    /// starts from zero. Taps are ignored until then, so they can't hide a popup not yet open.
    /// </summary>
    private IEnumerator ShowPopupEnum(float delay)
    {
        _blockInput = true;
        if (delay > 0)
            yield return new WaitForSeconds(delay);
        _blockInput = false;
        Panel.enabled = true;
        transform.localScale = Vector3.zero;
        HOTween.To(transform, TransitionTime, new TweenParms().Prop("localScale", Vector3.one).Ease(TransitionEaseOpen));
    }

    /// <summary>
    /// Hide the caddy popup
    /// </summary>
    public void Hide()
    {
        if (Callback != null)
        {
            // Callback is cleared after running, so it fires at most once per assignment.
            Callback();
            Callback = null;
        }

        // Once closed, the next queued key is taken from the queue and shown centred with
        // hideOnClick.
        HOTween.To(transform, TransitionTime, new TweenParms().Prop("localScale", Vector3.zero).Ease(TransitionEaseClose).OnComplete(() => 
        {

            if (Messages.Count > 0)
            {
                ShowMessage(Messages.Dequeue(), CaddyPopup.DisplayHeightPosition.Center, true);
                Log("Show_cb: " + Messages.Count);
            }
            else if (!_isDisplayed)
            {
                // Reached only when nothing reopened the popup during the close tween; a
                // ShowMessage in that window sets _isDisplayed again and keeps the panel on.
                Panel.enabled = false;
                _isPopupShowing = false;
            }
        }));
        // Cleared before the tween ends, so a ShowMessage during the close animation is shown
        // directly instead of being queued.
        _isDisplayed = false;
        Log("Hiding caddy");
    }

    public void ShowVisual()
    {
        // Toggles only the panel and the showing flag; the queue, _isDisplayed and input handling
        // are untouched.
        _isPopupShowing = true;
        Panel.enabled = true;
    }

    public void HideVisual()
    {
        _isPopupShowing = false;
        Panel.enabled = false;
    }

    private void DetectSwiping()
    {
        // The screen input object is fetched lazily and kept once found.
        if (!_screen)
        {
            _screen = InputManager.Instance.ScreenObject;
        }

        if (_screen.HasInput)
        {
            // Only a press that has just begun on the first assigned input counts; held input does
            // nothing.
            if (_screen.AssignedInput[0].Input.JustPressed)
            {
                if (_hideOnClick)
                {
                    Hide();
                }
            }
        }
    }

    private void BlockInput()
    {
    }

    private IEnumerator BlockInputEnum()
    {
        // Blocks input for TimeToBlockInputAfterShow seconds through the same flag that
        // ShowPopupEnum uses during its delay.
        _blockInput = true;
        yield return new WaitForSeconds(TimeToBlockInputAfterShow);
        _blockInput = false;
    }

    void Log(string msg)
    {
        if (ShowLog)
        {
        }
    }
}
