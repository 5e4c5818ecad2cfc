using UnityEngine;

/// <summary>
/// A club's launch: its loft sets the angle at which the ball leaves, so the carry sets the speed.
/// Without spin or wind the ball flies a parabola under GameConst.kGravity.
/// </summary>
public class Club
{
    public float LaunchAngle = 30f;

    /// <summary>
    /// Air time of a shot carrying distance on level ground: sqrt(2 d tan(angle) / g), e.g. 3.4 s for
    /// 100 m at 30 degrees.
    /// </summary>
    public float GetNoSpinAirTime(float distance)
    {
        return Mathf.Sqrt(2f * distance * Mathf.Tan(LaunchAngle * Mathf.Deg2Rad) / GameConst.kGravity);
    }

    /// <summary>
    /// Launch speed (y up, z toward the target) that carries distance and comes down height above
    /// the launch point.
    /// </summary>
    public Vector3 GetNoSpinSpeedByHeight(float distance, float height)
    {
        float angle = LaunchAngle * Mathf.Deg2Rad;
        float cos = Mathf.Cos(angle);
        float speed = distance * Mathf.Sqrt(GameConst.kGravity / (2f * cos * cos * (distance * Mathf.Tan(angle) - height)));
        return new Vector3(0f, speed * Mathf.Sin(angle), speed * cos);
    }
}
