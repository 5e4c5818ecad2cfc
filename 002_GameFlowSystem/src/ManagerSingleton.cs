using UnityEngine;

/// <summary>
/// A scene component with one live instance of T, set when it awakes and cleared when it is destroyed.
/// </summary>
public class ManagerSingleton<T> : MonoBehaviour where T : MonoBehaviour
{
    private static T _instance;

    public static T Instance
    {
        get { return _instance; }
        set { _instance = value; }
    }

    protected virtual void Awake()
    {
        _instance = this as T;
    }

    protected virtual void OnDestroy()
    {
        if (_instance == this)
        {
            _instance = null;
        }
    }
}
