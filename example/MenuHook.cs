// The start's menu runs (--versus, --leaderboard, --map, --store): an object kept across scenes that, once the
// "bootstrap" scene's services have loaded the player, types the name given, waits for the game to log in
// (the server gives the id), runs its part, then quits.
using System;
using System.Collections;
using UnityEngine;

public abstract class MenuHook : MonoBehaviour
{
    protected string PlayerName;

    protected static T Create<T>(string playerName) where T : MenuHook
    {
        GameObject go = new GameObject(typeof(T).Name);
        DontDestroyOnLoad(go);
        T hook = go.AddComponent<T>();
        hook.PlayerName = playerName;
        return hook;
    }

    protected static PlayerHandler Players
    {
        get { return UnityService<PersistentManager>.Instance.Players; }
    }

    private IEnumerator Start()
    {
        // The name is typed once the players are loaded, before the game's log-in, which waits for the server.
        yield return Until(() => UnityServiceManager.Instance != null && Players.ActivePlayer != null);
        Players.SetActivePlayerName(PlayerName);
        yield return Until(() => !string.IsNullOrEmpty(WWWCache.Instance.LoginUserId));
        // Its own coroutine: one that throws is logged and ends, and the program quits all the same.
        yield return StartCoroutine(Run());
        Application.Quit();
    }

    protected abstract IEnumerator Run();

    protected static IEnumerator Until(Func<bool> condition)
    {
        while (!condition())
        {
            yield return null;
        }
    }

    protected static IEnumerator Send<T>(T request) where T : BaseRequest<T>
    {
        bool done = false;
        request.OnCompleted += (result, completed) => done = true;
        UnityService<WWWManager>.Instance.Commit(request);
        return Until(() => done);
    }
}
