using System;
using System.Collections.Generic;

/// <summary>
/// The scrolling news line of the menus, including the one-on-one line about versus matches.
/// matchIdList holds the match ids already announced, with their message.
/// </summary>
public class TickerController
{
    private static TickerController _instance;

    public static TickerController Instance
    {
        get
        {
            if (_instance == null)
            {
                _instance = new TickerController();
            }
            return _instance;
        }
    }

    public Dictionary<string, string> matchIdList = new Dictionary<string, string>();

    /// <summary>
    /// The one-on-one line.
    /// </summary>
    public string OneOnOneText { get; private set; }

    /// <summary>
    /// Shows the one-on-one line on the main menu's first ticker, when there is a main menu.
    /// </summary>
    public void RefreshOneOnOneTicker()
    {
        if (MainMenu.Instance && MainMenu.Instance.Tickers != null && MainMenu.Instance.Tickers.Length > 0 && !string.IsNullOrEmpty(OneOnOneText))
        {
            MainMenu.Instance.Tickers[0].TextLabel.text = OneOnOneText;
        }
    }

    public void UpdateOneOnOneCustom(string message)
    {
        OneOnOneText = message;
    }
}
