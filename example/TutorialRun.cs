// The tutorial hole of the start: with "--tutorial" on the command line, once the "bootstrap" scene is up
// and the player's profile is loaded, the first-hole tutorial starts as the game starts it
// (FtueManager.LoadTutorialLevel: the FTUE level set up as single player, then the game flow's change
// to the golf course context, which loads the test course). The course's player plays it through: a
// drive into the water, which the tutorial takes back, a drive onto the fairway, one onto the green,
// then putts until the ball is sunk, tapping each caddy message away; the program logs what the caddy
// says. Once completed, the tutorial does not start again.
using UnityEngine;

public static class TutorialRun
{
    public static void Register()
    {
        TestCourse.Register();
        TestCourse.Drives.Insert(0, new Vector3(-50f, 0f, 100f));
        Object.DontDestroyOnLoad(new GameObject("TutorialLoader", typeof(Loader)));
    }

    private class Loader : MonoBehaviour
    {
        private void Update()
        {
            if (Application.loadedLevelName != "bootstrap" || UnityService<PersistentManager>.Instance.Players.ActivePlayer == null)
                return;
            enabled = false;
            FtueManager.Instance.LoadTutorialLevel();
            if (UnityService<PersistentManager>.Instance.ProfilePlayerStats.HasCompletedFtue)
                Debug.Log("The tutorial is completed: the game does not start it again");
        }
    }
}
