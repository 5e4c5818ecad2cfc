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

    /// <summary>
    /// Editor sync: when the map scene shows this course, its holes take the infos set on the scene's
    /// hole buttons.
    /// </summary>
    public void UpdateInfosFromScene(MapMenu mapMenu, int courseIndex)
    {
        if (UnityService<TransientDataManager>.Instance.CurrentCourseIndex != courseIndex)
        {
            return;
        }
        for (int i = 0; i < mapMenu.LevelPrefabs.Count && i < Levels.Count; i++)
        {
            if (mapMenu.LevelPrefabs[i].CurrentLevelInfo != null)
            {
                Levels[i] = new LevelInfo(mapMenu.LevelPrefabs[i].CurrentLevelInfo);
            }
        }
    }

    /// <summary>
    /// Editor sync: each hole takes the course's name and the level number of its place on the map.
    /// </summary>
    public void MergeInfosFromScene(MapMenu mapMenu, int courseIndex)
    {
        for (int i = 0; i < Levels.Count; i++)
        {
            Levels[i].CourseName = CourseName;
            Levels[i].LevelNumber = courseIndex * 18 + i + 1;
        }
    }
}
