using System;
using UnityEngine;

/// <summary>
/// The popup choosing the course shown on the map. It is open while its object is active.
/// </summary>
public class CourseSelectPopup : MonoBehaviour
{
    public UILabel CourseNameLabel;

    public bool IsOpened { get; private set; }

    public CourseInfo CurrentFocusMenuCourseInfo { get; private set; }

    /// <summary>
    /// The index, in the course settings, of the course last chosen.
    /// </summary>
    public int LastCourseInfoIndex { get; private set; }

    /// <summary>
    /// Focuses the popup on a course and shows its name.
    /// </summary>
    public void InitInfo(CourseInfo courseInfo, bool onMapStart, bool instant)
    {
        CurrentFocusMenuCourseInfo = courseInfo;
        if (CourseNameLabel != null)
        {
            CourseNameLabel.text = Localization.instance.Get(courseInfo.CourseName);
        }
    }

    public void InitLastCourseInfoIndex(CourseInfo courseInfo)
    {
        LastCourseInfoIndex = Array.IndexOf(GameProgressionMapSettings.Instance.Courses, courseInfo);
    }

    public void Open()
    {
        gameObject.SetActive(true);
        IsOpened = true;
    }

    public void Close()
    {
        gameObject.SetActive(false);
        IsOpened = false;
    }

    /// <summary>
    /// A tap beside the popup closes it; over the map, the map is entered again on the last unlocked hole.
    /// </summary>
    public void OnBehindPopupClick()
    {
        if (MapMenu.Instance != null)
        {
            MapMenu.Instance.EnteringMap(false, false, true, false, true);
        }
        else
        {
            Close();
        }
    }

    /// <summary>
    /// The VIP membership changes what the courses offer: the focused course is shown again.
    /// </summary>
    public void OnVipPurchased()
    {
        InitInfo(CurrentFocusMenuCourseInfo, false, true);
    }
}
