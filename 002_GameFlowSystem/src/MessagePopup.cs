using System;
using UnityEngine;

/// <summary>
/// The game's message box: a text, a button and an optional title; kept across scenes.
/// </summary>
public class MessagePopup : MonoBehaviour
{
    public delegate void OnButtonClickHandler(int buttonIndex, string buttonText);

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
    /// Shows the popup and returns its uid, which Hide takes.
    /// </summary>
    public string Show(string text, string buttonText, OnButtonClickHandler onButtonClick = null, string title = "", bool option = false)
    {
        throw new NotImplementedException();
    }

    /// <summary>
    /// A popup without button when buttonText is empty, e.g. a progress message.
    /// </summary>
    public string Show(string text, string buttonText, bool option)
    {
        throw new NotImplementedException();
    }

    public void Hide(string uid)
    {
        throw new NotImplementedException();
    }

    public bool IsShowing()
    {
        throw new NotImplementedException();
    }

    public void OnVipPopupDismiss()
    {
        throw new NotImplementedException();
    }

    public void ShowScoreInformationPopup()
    {
        throw new NotImplementedException();
    }
}
