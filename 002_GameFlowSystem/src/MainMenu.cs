using System;
using UnityEngine;

/// <summary>
/// The main menu: its news tickers and the course select popup.
/// </summary>
public class MainMenu : MonoBehaviour
{
    [Serializable]
    public class Ticker
    {
        public UILabel TextLabel;
    }

    private static MainMenu _instance;

    public static MainMenu Instance
    {
        get
        {
            if (_instance == null)
            {
                _instance = FindObjectOfType<MainMenu>();
            }
            return _instance;
        }
    }

    public Ticker[] Tickers;

    public CourseSelectPopup CourseSelectPopup;

    private void OnDestroy()
    {
        _instance = null;
    }

    public CourseInfo GetCurrentSelectedCourseInfo()
    {
        if (CourseSelectPopup != null && CourseSelectPopup.CurrentFocusMenuCourseInfo != null)
        {
            return CourseSelectPopup.CurrentFocusMenuCourseInfo;
        }
        return null;
    }

    public bool IsCourseSelectPopupMenuActive()
    {
        if (CourseSelectPopup != null && CourseSelectPopup.gameObject != null)
        {
            return CourseSelectPopup.gameObject.activeSelf;
        }
        return false;
    }

    /// <summary>
    /// Asks the server for the versus matches again, e.g. once one has ended.
    /// </summary>
    public void PingServer()
    {
        UnityService<TurnBasedMatchManager>.Instance.SyncMatches();
    }

    /// <summary>
    /// Shows the main menu's notices now: the one-on-one line on its ticker.
    /// </summary>
    public void ForceMainMenuNotifications()
    {
        TickerController.Instance.RefreshOneOnOneTicker();
    }
}
