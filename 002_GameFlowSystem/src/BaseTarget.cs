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

    private List<Vector3[]> _meshVertices = new List<Vector3[]>();

    /// <summary>
    /// How far above and below a vertex the ground is looked for.
    /// </summary>
    protected const float kGroundSearch = 10f;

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
        CachedTransform.position = pos;
        _meshDirty = true;
        return true;
    }

    protected override void Awake()
    {
        base.Awake();
        FindMeshIfAvailable();
    }

    /// <summary>
    /// Takes the meshes built so far under AdjustableMeshRoot.
    /// </summary>
    protected void FindMeshIfAvailable()
    {
        _meshFilters.Clear();
        if (AdjustableMeshRoot != null)
        {
            _meshFilters.AddRange(Array.FindAll(AdjustableMeshRoot.GetComponentsInChildren<MeshFilter>(true), f => f.sharedMesh != null));
        }
        SetupVertices();
    }

    /// <summary>
    /// Keeps each mesh's vertices as built, the shape that is laid on the ground.
    /// </summary>
    protected void SetupVertices()
    {
        _meshVertices.Clear();
        foreach (MeshFilter filter in _meshFilters)
        {
            _meshVertices.Add(filter.mesh.vertices);
        }
    }

    /// <summary>
    /// Lays the meshes on the ground once after each move.
    /// </summary>
    protected void UpdateMeshes(float scaleX, float scaleY, float scaleZ, float scaleWeight)
    {
        if (!_meshDirty)
        {
            return;
        }
        _meshDirty = false;
        foreach (MeshFilter filter in _meshFilters)
        {
            AdjustMeshesToGround(filter.transform, scaleX, scaleY, scaleZ, scaleWeight, true);
        }
    }

    /// <summary>
    /// Each vertex, scaled, is moved toward the ground under it by scaleWeight (1: onto it);
    /// _worldCoordMeshVertices keeps where they went.
    /// </summary>
    protected virtual void AdjustMeshesToGround(Transform meshTransform, float scaleX, float scaleY, float scaleZ, float scaleWeight, bool updateHeightPeaks)
    {
        MeshFilter filter = meshTransform.GetComponent<MeshFilter>();
        Vector3[] built = _meshVertices[_meshFilters.IndexOf(filter)];
        Vector3[] vertices = new Vector3[built.Length];
        _worldCoordMeshVertices = new Vector3[built.Length];
        for (int i = 0; i < built.Length; i++)
        {
            Vector3 world = meshTransform.TransformPoint(Vector3.Scale(built[i], new Vector3(scaleX, scaleY, scaleZ)));
            RaycastHit hit;
            TerrainManager.GroundType groundType;
            if (TerrainManager.Instance.CastGround(world + Vector3.up * kGroundSearch, Vector3.down * (2f * kGroundSearch), 0f, out hit, out groundType))
            {
                world.y = Mathf.Lerp(world.y, hit.point.y, scaleWeight);
            }
            _worldCoordMeshVertices[i] = world;
            vertices[i] = meshTransform.InverseTransformPoint(world);
        }
        filter.mesh.vertices = vertices;
        filter.mesh.RecalculateBounds();
    }
}
