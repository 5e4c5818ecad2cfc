// "--leaderboard <name> [<hits>]": logged in as <name>, keeps <hits> as the best on hole 1 and posts it (none:
// not played), then opens hole 1's friends leaderboard widget as a menu holds it and logs its rows.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class LeaderboardRun : MenuHook
{
    private int _hits;

    public static void Register(string[] args)
    {
        int i = Array.IndexOf(args, "--leaderboard");
        Create<LeaderboardRun>(args[i + 1])._hits = i + 2 < args.Length ? int.Parse(args[i + 2]) : 0;
    }

    protected override IEnumerator Run()
    {
        // The player's bests as kept after playing (one entry per hole, 0: not played), on hole 1 the hits given.
        List<int> shots = UnityService<PersistentManager>.Instance.ProfilePlayerScore.LevelShots;
        while (shots.Count < 18)
        {
            shots.Add(0);
        }
        if (_hits > 0)
        {
            shots[0] = _hits;
            PostScoreRequest post = new PostScoreRequest();
            post.SetupRequest(LevelInfoExtension.RetrieveHoleLeaderboardName(1), LeaderboardLegacyConvertor.ToLbScore(_hits, 0), "");
            yield return Send(post);
            Debug.Log(PlayerName + " posted " + _hits + " hits on hole 1");
        }

        TransientDataManager transient = UnityService<TransientDataManager>.Instance;
        transient.CurrentGameMode = TransientDataManager.GameMode.SinglePlayer;
        transient.CurrentLevelInfo = GameProgressionMapSettings.Instance.GetLevelInfoByLevelNumber(1);
        GameObject go = new GameObject("FriendsLeaderboard");
        go.SetActive(false);
        LeaderboardWidget widget = go.AddComponent<LeaderboardWidget>();
        widget.SlotPrefab = (GameObject)Resources.Load("ShortLeaderboardDisplayItem");
        widget.FacebookButton = new GameObject("FacebookButton").AddComponent<FacebookLoginButton>();
        widget.Owner = go;
        widget.NbSlots = 5;
        RequestResult? fetched = null;
        widget.LeaderboardFetchCompleted += result => fetched = result;
        go.SetActive(true);
        yield return Until(() => fetched != null);

        Debug.Log("Friends leaderboard of hole 1 (" + fetched + "): rank, name, score, points, status; * my row");
        foreach (ShortLeaderboardDisplayItem row in go.GetComponentsInChildren<ShortLeaderboardDisplayItem>())
        {
            Debug.Log("  " + string.Join(" ", new[] { row.RankLabel, row.NameLabel, row.ScoreLabel, row.PointsLabel, row.StatusLabel }
                .Select(label => label.text).Where(text => text != "")) + (row.Highlight.activeSelf ? " *" : ""));
        }
    }
}
