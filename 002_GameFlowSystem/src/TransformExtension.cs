using UnityEngine;

public static class TransformExtension
{
    /// <summary>
    /// Sets the parent; unless worldPositionStays, the local position, rotation and scale are kept.
    /// </summary>
    public static void AttachToParent(this Transform transform, Transform parent, bool worldPositionStays)
    {
        Vector3 localPosition = transform.localPosition;
        Quaternion localRotation = transform.localRotation;
        Vector3 localScale = transform.localScale;

        transform.parent = parent;

        if (!worldPositionStays)
        {
            transform.localPosition = localPosition;
            transform.localRotation = localRotation;
            transform.localScale = localScale;
        }
    }
}
