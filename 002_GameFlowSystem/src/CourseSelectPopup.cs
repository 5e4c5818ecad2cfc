using System;
using UnityEngine;

/// <summary>
/// The popup choosing the course shown on the map.
/// </summary>
public class CourseSelectPopup : MonoBehaviour
{
    public bool IsOpened { get; private set; }

    public CourseInfo CurrentFocusMenuCourseInfo { get; private set; }

    public void InitInfo(CourseInfo courseInfo, bool onMapStart, bool instant)
    {
        throw new NotImplementedException();
    }

    public void InitLastCourseInfoIndex(CourseInfo courseInfo)
    {
        throw new NotImplementedException();
    }

    public void Open()
    {
        throw new NotImplementedException();
    }

    public void Close()
    {
        throw new NotImplementedException();
    }

    public void OnBehindPopupClick()
    {
        throw new NotImplementedException();
    }

    public void OnVipPurchased()
    {
        throw new NotImplementedException();
    }
}
