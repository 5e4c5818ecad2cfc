using UnityEngine;

/// <summary>
/// Base of the menus: input gating, context transitions and the notification listeners, set up at
/// Start and removed at OnDestroy.
/// </summary>
public class TopMenu : MonoBehaviour
{
    private const float kFadeDuration = 0.3f;

    private bool _inputAvailable = true;

    public bool InputAvailable
    {
        get { return _inputAvailable; }
        set { _inputAvailable = value; }
    }

    protected virtual void Awake()
    {
    }

    protected virtual void Start()
    {
        SetupNotificationListeners();
        InitBadges();
    }

    protected virtual void Update()
    {
    }

    protected virtual void OnDestroy()
    {
        UnsetupNotificationListeners();
    }

    /// <summary>
    /// Scheduled notifications arrive while the game is in the background: the menu counts them again
    /// when the game comes back.
    /// </summary>
    private void OnApplicationPause(bool paused)
    {
        if (!paused)
        {
            UpdateScheduledNotification();
        }
    }

    /// <summary>
    /// Leaves the current context for id; fade is false when the caller has already faded the screen.
    /// The context left goes on the navigation stack.
    /// </summary>
    public void RequestContextTransition(GameFlowContextGroup.ContextID id, bool fade)
    {
        if (fade)
        {
            Fader.FadeOut(kFadeDuration, () => RequestContextTransition(id, false));
            return;
        }
        GameFlowService flow = UnityService<GameFlowService>.Instance;
        flow.RequestTransition(flow.GetCurrentContextUid(), (uint)id);
    }

    /// <summary>
    /// Marks the top UI shown above the menus for a refresh.
    /// </summary>
    public void SetUIDirty()
    {
        Utilities.SetTopUIDirty();
    }

    protected virtual void UpdateScheduledNotification()
    {
    }

    protected virtual void SetupNotificationListeners()
    {
    }

    protected virtual void UnsetupNotificationListeners()
    {
    }

    protected virtual void InitBadges()
    {
    }
}
