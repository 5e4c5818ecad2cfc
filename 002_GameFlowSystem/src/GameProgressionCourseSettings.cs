using UnityEngine;

/// <summary>
/// Asset listing the courses of the map in order.
/// </summary>
public class GameProgressionCourseSettings : ScriptableObject
{
    public CourseInfo[] Courses;
}
