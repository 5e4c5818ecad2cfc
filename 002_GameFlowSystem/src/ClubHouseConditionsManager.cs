/*
 * Serves each course's clubhouse conditions from its config asset.
 */
using System.Collections.Generic;

public class ClubHouseConditionsManager : ConfigPattern<ClubHouseConditionsManager, ClubHouseConditions>
{
    public List<ClubHouseConditions.Condition> RetrieveCourseConditions(int courseIndex)
    {
        // courseIndex must be a valid index into the list.
        return Config.CourseConditionsList[courseIndex].Conditions;
    }
}
