using System.Collections.Generic;

/// <summary>
/// Prepares the course map's hole buttons when the map menu starts: each button gets its hole of the
/// current course, in order, shown locked or unlocked as the player's progression has it.
/// </summary>
public class MapMenuController : UnityService<MapMenuController>
{
    public void InitMapMenu(List<MapLevelController> levels)
    {
        CourseInfo course = GameProgressionMapSettings.Instance.Courses[UnityService<TransientDataManager>.Instance.CurrentCourseIndex];
        int lastUnlockedHole = UnityService<PersistentManager>.Instance.ProfilePlayerScore.GetLastUnlockedHoleInCurrentCourse();
        for (int i = 0; i < levels.Count; i++)
        {
            levels[i].UpdateLevelInfo(new LevelInfo(course.Levels[i]));
            levels[i].Unlock(i + 1 <= lastUnlockedHole, false);
        }
    }
}
