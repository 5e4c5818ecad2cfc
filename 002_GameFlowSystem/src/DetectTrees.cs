using System;
using UnityEngine;

/// <summary>
/// Follows the points of the shot arc's line to find the trees along it.
/// </summary>
public class DetectTrees : MonoBehaviour
{
    public void SetVertexCount(int count)
    {
        throw new NotImplementedException();
    }

    public void SetPosition(int index, Vector3 position)
    {
        throw new NotImplementedException();
    }
}
