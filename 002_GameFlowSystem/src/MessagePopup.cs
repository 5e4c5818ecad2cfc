using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The game's message box: a text, a button and an optional title; kept across scenes. Popups shown
/// while another shows stack up: the last one shown is on top, and its button answers.
/// </summary>
public class MessagePopup : MonoBehaviour
{
    public delegate void OnButtonClickHandler(int buttonIndex, string buttonText);

    private class Popup
    {
        public string Uid;
        public string Text;
        public string ButtonText;
        public string Title;
        public OnButtonClickHandler OnButtonClick;
    }

    private static MessagePopup _instance = null;
    public static MessagePopup Instance
    {
        get
        {
            if (_instance == null)
            {
                GameObject popupObject = new GameObject("MessagePopup");
                DontDestroyOnLoad(popupObject);
                _instance = popupObject.AddComponent<MessagePopup>();
            }
            return _instance;
        }
    }

    /// <summary>
    /// The VIP offer, a popup of its own.
    /// </summary>
    public GameObject VipPopup;

    private readonly List<Popup> _shown = new List<Popup>();
    private int _lastUid = 0;

    public string Text
    {
        get { return IsShowing() ? Top.Text : null; }
    }

    public string ButtonText
    {
        get { return IsShowing() ? Top.ButtonText : null; }
    }

    public string Title
    {
        get { return IsShowing() ? Top.Title : null; }
    }

    private Popup Top
    {
        get { return _shown[_shown.Count - 1]; }
    }

    /// <summary>
    /// Shows the popup and returns its uid, which Hide takes.
    /// </summary>
    public string Show(string text, string buttonText, OnButtonClickHandler onButtonClick = null, string title = "", bool option = false)
    {
        Popup popup = new Popup();
        popup.Uid = (++_lastUid).ToString();
        popup.Text = text;
        popup.ButtonText = buttonText;
        popup.Title = title;
        popup.OnButtonClick = onButtonClick;
        _shown.Add(popup);
        return popup.Uid;
    }

    /// <summary>
    /// A popup without button when buttonText is empty, e.g. a progress message.
    /// </summary>
    public string Show(string text, string buttonText, bool option)
    {
        return Show(text, buttonText, null, string.Empty, option);
    }

    public void Hide(string uid)
    {
        _shown.RemoveAll(x => x.Uid == uid);
    }

    public bool IsShowing()
    {
        return _shown.Count > 0;
    }

    /// <summary>
    /// The popup's button (its NGUI message target): the popup on top closes, then its handler is told.
    /// A popup without button has none to press.
    /// </summary>
    public void OnButtonClicked()
    {
        if (!IsShowing() || string.IsNullOrEmpty(Top.ButtonText))
        {
            return;
        }
        Popup popup = Top;
        _shown.Remove(popup);
        if (popup.OnButtonClick != null)
        {
            popup.OnButtonClick(0, popup.ButtonText);
        }
    }

    public void OnVipPopupDismiss()
    {
        if (VipPopup != null)
        {
            VipPopup.SetActive(false);
        }
    }

    /// <summary>
    /// Explains how a versus hole is scored.
    /// </summary>
    public void ShowScoreInformationPopup()
    {
        Show(Localization.instance.Get("id_score_information_description"), Localization.instance.Get("id_common_ok"), null, Localization.instance.Get("id_score_information_title"));
    }
}
