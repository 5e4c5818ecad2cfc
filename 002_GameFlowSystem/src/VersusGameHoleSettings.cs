using System;
using System.Collections.Generic;

/// <summary>
/// How a versus game type picks its holes: HoleAmountPerCourse[i] holes from course
/// AvailableCourses[i] (1-based), and HoleAmountPerParType[i] holes of par AvailableParTypes[i].
/// Both amounts add up to the same total.
/// </summary>
[Serializable]
public class VersusGameHoleSettings
{
    public List<int> AvailableCourses = new List<int>();
    public List<int> HoleAmountPerCourse = new List<int>();
    public List<ParType> AvailableParTypes = new List<ParType>();
    public List<int> HoleAmountPerParType = new List<int>();
    public List<string> InfoBoxDescriptionLines = new List<string>();
}
