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

    public void RefreshOneOnOneTicker()
    {
        throw new NotImplementedException();
    }

    public void UpdateOneOnOneCustom(string message)
    {
        throw new NotImplementedException();
    }
}
