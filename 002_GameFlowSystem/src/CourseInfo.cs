using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// One course of the map: its number, names, water and tint looks, and its holes.
/// </summary>
[Serializable]
public class CourseInfo
{
    public int CourseNumber;
    public string CourseName;
    public string CourseThemeName;
    public Color WaterTint;
    public Cubemap WaterCubeMap;
    public Color UnlitElementsTint;
    public List<LevelInfo> Levels = new List<LevelInfo>();

    public void UpdateInfosFromScene(MapMenu mapMenu, int courseIndex)
    {
        throw new NotImplementedException();
    }

    public void MergeInfosFromScene(MapMenu mapMenu, int courseIndex)
    {
        throw new NotImplementedException();
    }
}
