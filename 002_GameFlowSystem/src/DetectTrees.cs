using System;
using UnityEngine;

/// <summary>
/// Follows the points of the shot arc's line to find the trees along it.
/// </summary>
public class DetectTrees : MonoBehaviour
{
    private Vector3[] _positions = new Vector3[0];

    public void SetVertexCount(int count)
    {
        Array.Resize(ref _positions, count);
    }

    public void SetPosition(int index, Vector3 position)
    {
        _positions[index] = position;
    }
}
