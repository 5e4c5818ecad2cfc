using System;
using UnityEngine;

public class Club
{
    public float GetNoSpinAirTime(float distance)
    {
        throw new NotImplementedException();
    }

    public Vector3 GetNoSpinSpeedByHeight(float distance, float height)
    {
        throw new NotImplementedException();
    }
}
