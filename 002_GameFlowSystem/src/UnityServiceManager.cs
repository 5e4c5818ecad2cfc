using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Kept across scenes, it creates the game's services and forwards the engine's Start, Update, resume
/// and quit to them; services run their coroutines on it.
/// </summary>
public class UnityServiceManager : MonoBehaviour
{
    private static readonly List<IUnityService> _services = new List<IUnityService>();
    private static readonly List<IUnityService> _pendingStart = new List<IUnityService>();

    public static UnityServiceManager Instance { get; private set; }

    public static void Register(IUnityService service)
    {
        _services.Add(service);
        _pendingStart.Add(service);
    }

    private void Awake()
    {
        Instance = this;
        DontDestroyOnLoad(gameObject);

        // Reading a service's Instance creates and registers it.
        IUnityService[] gameServices =
        {
            UnityService<RealTime>.Instance,
            UnityService<ScreenSleepManager>.Instance,
            UnityService<GameFlowService>.Instance,
            UnityService<WWWManager>.Instance,
            UnityService<ConfigDownloader>.Instance,
            UnityService<PersistentManager>.Instance,
            UnityService<MenuBadgeManager>.Instance,
            UnityService<FeedbackManager>.Instance,
            UnityService<DeepLinkListener>.Instance,
            UnityService<MarketingServices>.Instance,
            UnityService<DailyManager>.Instance,
        };
    }

    private void Update()
    {
        // A service made during a frame gets its Start before its first Update.
        while (_pendingStart.Count > 0)
        {
            IUnityService service = _pendingStart[0];
            _pendingStart.RemoveAt(0);
            service.Start();
        }

        foreach (IUnityService service in _services.ToArray())
            service.Update();
    }

    private void OnApplicationPause(bool paused)
    {
        if (paused)
            return;
        foreach (IUnityService service in _services.ToArray())
            service.OnApplicationUnpause();
    }

    private void OnApplicationQuit()
    {
        foreach (IUnityService service in _services.ToArray())
            service.OnApplicationQuit();
    }
}
