/*
 * Config asset serializing the list of ball stats.
 */
using System.Collections.Generic;
using UnityEngine;

public class UnityBallConfig : ScriptableObject
{
    public List<BallStats> BallStatList = new List<BallStats>();
}
