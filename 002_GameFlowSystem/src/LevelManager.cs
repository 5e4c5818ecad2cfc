using UnityEngine;

public class LevelManager : ManagerSingleton<LevelManager>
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
}
