using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The map scene as its scene file would hold it: the MapMenu with its buttons and popup, the scrolling
/// map with the clubhouse and 18 hole buttons (lock, 3 stars, 3 friend pictures each), 100 units apart.
/// </summary>
public static class MapScene
{
    public static MapMenu Build()
    {
        GameObject root = new GameObject("MapMenu");
        root.SetActive(false);
        MapMenu menu = root.AddComponent<MapMenu>();
        menu.BackToCourseSelectButtonGO = Child(root, "BackToCourseSelect");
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
