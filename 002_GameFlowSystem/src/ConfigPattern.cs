using UnityEngine;

/// <summary>
/// Holds one config asset T for the singleton M, named after the asset type.
/// </summary>
public class ConfigPattern<M, T> where M : class, new() where T : ScriptableObject
{
    private static M _instance;

    protected T _config;

    public static M Instance
    {
        get
        {
            if (_instance == null)
            {
                _instance = new M();
                ConfigPattern<M, T> pattern = _instance as ConfigPattern<M, T>;
                if (pattern != null && pattern.ShouldLoadConfigOnCreation())
                {
                    pattern.LoadConfig();
                }
            }
            return _instance;
        }
    }

    public T Config
    {
        get { return _config; }
    }

    public string ConfigName
    {
        get { return typeof(T).Name; }
    }

    /// <summary>
    /// Reads the asset named ConfigName from Resources; it stays null when there is none.
    /// </summary>
    public virtual void LoadConfig()
    {
        _config = Resources.Load(ConfigName, typeof(T)) as T;
    }

    public virtual void UnloadConfig()
    {
        _config = null;
    }

    public virtual bool IsLoaded()
    {
        return _config != null;
    }

    protected virtual bool ShouldLoadConfigOnCreation()
    {
        return true;
    }
}
