using System;
using UnityEngine;

/// <summary>
/// Base of the game's services: one instance per T, made by Instance on first use and registered with
/// the UnityServiceManager, which forwards the engine's calls to it.
/// </summary>
public class UnityService<T> : UnityEngine.Object, IUnityService where T : class, IUnityService
{
    private static T _instance;

    public static T Instance
    {
        get
        {
            if (_instance == null)
            {
                _instance = (T)Activator.CreateInstance(typeof(T), true);
                UnityServiceManager.Register(_instance);
            }
            return _instance;
        }
    }

    public virtual void Start()
    {
    }

    public virtual void Update()
    {
    }

    public virtual void OnApplicationUnpause()
    {
    }

    public virtual void OnApplicationQuit()
    {
    }
}
