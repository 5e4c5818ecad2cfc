using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Asset listing, for each course, the conditions that open its clubhouse.
/// </summary>
public class ClubHouseConditions : ScriptableObject
{
    [System.Serializable]
    public class Condition
    {
        public int StarsNeeded;
    }

    [System.Serializable]
    public class CourseConditions
    {
        public List<Condition> Conditions = new List<Condition>();
    }

    public List<CourseConditions> CourseConditionsList = new List<CourseConditions>();
}
