using System;
using UnityEngine;

/// <summary>
/// Base of the menus: input gating, context transitions and the notification listeners, set up at
/// Start and removed at OnDestroy.
/// </summary>
public class TopMenu : MonoBehaviour
{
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
    /// Leaves the current context for id; fade is false when the caller has already faded the screen.
    /// </summary>
    public void RequestContextTransition(GameFlowContextGroup.ContextID id, bool fade)
    {
        GameFlowService flow = UnityService<GameFlowService>.Instance;
        flow.RequestTransition(flow.GetCurrentContextUid(), (uint)id);
    }

    public void SetUIDirty()
    {
        throw new NotImplementedException();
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
