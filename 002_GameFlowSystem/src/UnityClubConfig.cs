/*
 * Config asset serializing the list of club stats.
 */
using System.Collections.Generic;
using UnityEngine;

public class UnityClubConfig : ScriptableObject
{
    public List<ClubStats> ClubStatList = new List<ClubStats>();
}
