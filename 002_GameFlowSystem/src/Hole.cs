using System;
using UnityEngine;

public class Hole : ManagerSingleton<Hole>
{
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

    public void Init(Vector3 position)
    {
        CachedTransform.position = position;
    }

    public void ShowBeam(bool show)
    {
        throw new NotImplementedException();
    }

    public void PlaySinkVFX()
    {
        throw new NotImplementedException();
    }

    public void PrepareForNextShot()
    {
        throw new NotImplementedException();
    }
}
