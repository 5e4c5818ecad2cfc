using System;

/// <summary>
/// Runs the menu tutorials of the first-time experience.
/// </summary>
public class NFtueManager
{
    private static NFtueManager _instance;

    public static NFtueManager Instance
    {
        get
        {
            if (_instance == null)
            {
                _instance = new NFtueManager();
            }
            return _instance;
        }
    }

    public bool InFtue { get; set; }

    public bool IsVsPlayer1 { get; set; }

    public void ExecuteTutorial()
    {
        throw new NotImplementedException();
    }

    public void ExecuteTutorial(string tutorialName)
    {
        throw new NotImplementedException();
    }
}
