/// <summary>
/// Looks courses and holes up in the course settings asset.
/// </summary>
public class GameProgressionMapSettings : ConfigPattern<GameProgressionMapSettings, GameProgressionCourseSettings>
{
    public CourseInfo[] Courses
    {
        get { return Config.Courses; }
    }

    /// <summary>
    /// Returns -1 when no course holds the level.
    /// </summary>
    public int GetCourseIndexByLevelNumber(int levelNumber)
    {
        for (int i = 0; i < Courses.Length; i++)
        {
            if (Courses[i].Levels.Exists(x => x.LevelNumber == levelNumber))
            {
                return i;
            }
        }
        return -1;
    }

    public CourseInfo GetCourseInfoByCourseIndex(int courseIndex)
    {
        return Courses[courseIndex];
    }

    public CourseInfo GetCourseInfoByLevelNumber(int levelNumber)
    {
        return Courses[GetCourseIndexByLevelNumber(levelNumber)];
    }

    public LevelInfo GetLevelInfoByLevelNumber(int levelNumber)
    {
        return GetCourseInfoByLevelNumber(levelNumber).Levels.Find(x => x.LevelNumber == levelNumber);
    }

    /// <summary>
    /// The tutorial is played on the first hole.
    /// </summary>
    public LevelInfo GetFtueLevelInfo()
    {
        return Courses[0].Levels[0];
    }
}
