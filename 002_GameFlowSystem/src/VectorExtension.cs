using UnityEngine;

public static class VectorExtension
{
    /// <summary>
    /// Where the line through linePoint along lineDir crosses the plane; false when parallel.
    /// </summary>
    public static bool LinePlaneIntersection(out Vector3 intersection, Vector3 linePoint, Vector3 lineDir, Vector3 planeNormal, Vector3 planePoint)
    {
        float denominator = Vector3.Dot(lineDir, planeNormal);
        if (denominator == 0f)
        {
            intersection = Vector3.zero;
            return false;
        }

        float distance = Vector3.Dot(planePoint - linePoint, planeNormal) / denominator;
        intersection = linePoint + lineDir * distance;
        return true;
    }
}
