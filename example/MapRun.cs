// "--map <name> [<holes>]": logged in as <name> with the first <holes> (default 1) of course 1 unlocked, the
// game flow goes from the main menu to the map, which loads the map scene, built here as its scene file would
// hold it (the map tests build it too); the map is logged, then the course selection opened and
// closed and the last unlocked hole picked, as a player taps them; backing out to the map, the profile goes online
// too, where the friends' maps show it.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class MapRun : MenuHook
{
    private int _holes;

    public static void Register(string[] args)
    {
        int i = Array.IndexOf(args, "--map");
        Create<MapRun>(args[i + 1])._holes = i + 2 < args.Length && !args[i + 2].StartsWith("--") ? int.Parse(args[i + 2]) : 1;
    }

    private static uint Context
    {
        get { return UnityService<GameFlowService>.Instance.GetCurrentContextUid(); }
    }

    private static IEnumerator GoTo(GameFlowContextGroup.ContextID id)
    {
        UnityService<GameFlowService>.Instance.RequestTransition(Context, (uint)id);
        return Until(() => Context == (uint)id);
    }

    protected override IEnumerator Run()
    {
        // The progress earlier play left on course 1, and the course the main menu chose.
        UnityService<PersistentManager>.Instance.ProfilePlayerScore.UnlockHole(0, _holes);
        UnityService<TransientDataManager>.Instance.CurrentCourseInfo = GameProgressionMapSettings.Instance.Courses[0];
        yield return GoTo(GameFlowContextGroup.ContextID.Main);
        yield return GoTo(GameFlowContextGroup.ContextID.Map);
        yield return null;
        MapMenu map = FindObjectOfType<MapMenu>();
        map.SetReadyForNetworkRequests();
        yield return new WaitForSeconds(1f);

        Debug.Log("Map of " + map.CourseSelectPopup.CourseNameLabel.text + ": holes unlocked "
            + string.Join(", ", map.LevelPrefabs.Where(x => x.IsUnlocked).Select(x => x.CurrentLevelInfo.LevelNumber))
            + "; main menu badge " + (map.BackToMainMenuNotificationGO.activeSelf ? map.BackToMainMenuNotificationLabel.text : "hidden")
            + "; pictures (player ids) " + string.Join(", ", Enumerable.Range(1, 18).SelectMany(hole => map.RetrieveHoleFriends(hole)
                .Select(friend => "hole " + hole + " " + friend.Key + (friend.Key == WWWCache.Instance.LoginUserId ? " (me)" : "")))));

        map.BackToCourseSelectButtonGO.SendMessage("OnClick");
        Debug.Log("Course selection " + (map.CourseSelectPopup.IsOpened ? "opened on " + map.CourseSelectPopup.CourseNameLabel.text : "not opened"));
        map.CourseSelectPopup.SendMessage("OnBehindPopupClick");
        Debug.Log("Tap beside it: course selection " + (map.CourseSelectPopup.IsOpened ? "still open" : "closed"));

        MapLevelController last = map.LevelPrefabs.Last(x => x.IsUnlocked);
        last.SendMessage("OnClick");
        yield return Until(() => Context == (uint)GameFlowContextGroup.ContextID.LevelInfo);
        TransientDataManager transient = UnityService<TransientDataManager>.Instance;
        Debug.Log("Picked hole " + transient.CurrentLevelInfo.LevelNumber + " (par " + transient.CurrentLevelInfo.Par + "): context "
            + (GameFlowContextGroup.ContextID)Context + ", single player " + transient.IsSinglePlayerGame());

        // The player backs out of the hole's info to the map, whose scene loads again: back from a hole, the
        // map saves the profile, online too.
        yield return GoTo(GameFlowContextGroup.ContextID.Map);
        yield return new WaitForSeconds(1f);
        Debug.Log("Back on the map, online save " + (UnityService<PersistentManager>.Instance.Profile.IsSaveOnlineEnabled ? "on" : "off"));
    }

    /// <summary>
    /// The map scene's content.
    /// </summary>
    public static MapMenu Build()
    {
        GameObject root = new GameObject("MapMenu");
        root.SetActive(false);
        MapMenu menu = root.AddComponent<MapMenu>();
        menu.BackToCourseSelectButtonGO = Child(root, "BackToCourseSelect");
        UIButtonMessage button = menu.BackToCourseSelectButtonGO.AddComponent<UIButtonMessage>();
        button.target = root;
        button.functionName = "OnBackToCourseSelect";
        menu.BackToMainMenuButtonGO = Child(root, "BackToMainMenu");
        menu.BackToCourseSelectNotificationGO = Child(root, "CourseSelectBadge");
        menu.BackToMainMenuNotificationGO = Child(root, "MainMenuBadge");
        menu.BackToCourseSelectNotificationLabel = Child(menu.BackToCourseSelectNotificationGO, "Label").AddComponent<UILabel>();
        menu.BackToMainMenuNotificationLabel = Child(menu.BackToMainMenuNotificationGO, "Label").AddComponent<UILabel>();
        menu.BackToMainMenuFtueAnim = Child(menu.BackToMainMenuButtonGO, "FtueAnim").AddComponent<Animation>();
        menu.MapFadeBackGround = Child(root, "FadeBackground");
        menu.CourseSelectPopup = Child(root, "CourseSelectPopup").AddComponent<CourseSelectPopup>();
        menu.CourseSelectPopup.CourseNameLabel = Child(menu.CourseSelectPopup.gameObject, "CourseName").AddComponent<UILabel>();

        GameObject map = Child(root, "Map");
        MapScrollingManager scrolling = map.AddComponent<MapScrollingManager>();
        scrolling.MapCollider = map.AddComponent<BoxCollider>();
        scrolling.MapContent = map.transform;
        menu.ClubHouse = Child(map, "ClubHouse").AddComponent<MapClubHouseController>();
        menu.ClubHouse.Button = menu.ClubHouse.gameObject.AddComponent<UIButtonMessage>();
        menu.PropPrefabs = new List<MapPropController>();
        menu.LevelPrefabs = new List<MapLevelController>();
        for (int i = 0; i < 18; i++)
        {
            GameObject hole = Child(map, "Hole" + (i + 1));
            hole.transform.localPosition = new Vector3(0f, 100f * i, 0f);
            MapLevelController level = hole.AddComponent<MapLevelController>();
            level.LockedGO = Child(hole, "Lock");
            level.Stars = new[] { Child(hole, "Star1"), Child(hole, "Star2"), Child(hole, "Star3") };
            level.FriendPictures = new WebImageDisplay[3];
            for (int j = 0; j < 3; j++)
            {
                level.FriendPictures[j] = Child(hole, "Friend" + j).AddComponent<WebImageDisplay>();
            }
            menu.LevelPrefabs.Add(level);
        }
        root.SetActive(true);
        return menu;
    }

    private static GameObject Child(GameObject parent, string name)
    {
        GameObject child = new GameObject(name);
        child.transform.parent = parent.transform;
        return child;
    }
}
