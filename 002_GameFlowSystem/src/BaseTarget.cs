using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// A target marker whose meshes under AdjustableMeshRoot are conformed to the ground while dirty.
/// </summary>
public abstract class BaseTarget<T> : ManagerSingleton<T> where T : BaseTarget<T>
{
    public Transform AdjustableMeshRoot;

    protected List<MeshFilter> _meshFilters = new List<MeshFilter>();

    protected Vector3[] _worldCoordMeshVertices;

    protected bool _meshDirty;

    private Transform _cachedTransform;

    public Transform CachedTransform
    {
        get
        {
            if (_cachedTransform == null)
            {
                _cachedTransform = transform;
            }
            return _cachedTransform;
        }
    }

    public virtual void Activate()
    {
        gameObject.SetActive(true);
    }

    public virtual void Deactivate()
    {
        gameObject.SetActive(false);
    }

    public virtual bool SetPosition(Vector3 pos)
    {
        throw new NotImplementedException();
    }

    protected void FindMeshIfAvailable()
    {
        throw new NotImplementedException();
    }

    protected void SetupVertices()
    {
        throw new NotImplementedException();
    }

    protected void UpdateMeshes(float scaleX, float scaleY, float scaleZ, float scaleWeight)
    {
        throw new NotImplementedException();
    }

    protected virtual void AdjustMeshesToGround(Transform meshTransform, float scaleX, float scaleY, float scaleZ, float scaleWeight, bool updateHeightPeaks)
    {
        throw new NotImplementedException();
    }
}
