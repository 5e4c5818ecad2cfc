using System.Collections.Generic;
using GameFlowSystem;
using UnityEngine;

/// <summary>
/// Owns the game flow's Domain, pumped every frame, and runs each context change as a Task on it:
/// the current context changes when that task is done, and its scenes load, as the scene loader config
/// names them (the golf course loads the scene of the level being played). Transitions run one at a
/// time, in order.
/// </summary>
public class GameFlowService : UnityService<GameFlowService>
{
    private readonly Domain _domain = new Domain();
    private readonly TaskQueue _transitions;
    private readonly List<uint> _navigationStack = new List<uint>();
    private uint _currentContextUid = FlowState.TitleScreen;

    public GameFlowService()
    {
        _transitions = new TaskQueue(_domain);
    }

    public override void Update()
    {
        _domain.Run(Time.deltaTime);
    }

    public uint GetCurrentContextUid()
    {
        return _currentContextUid;
    }

    /// <summary>
    /// The context left by the last transition, or the current one when there is none.
    /// </summary>
    public uint GetPreviousContextUid()
    {
        return _navigationStack.Count > 0 ? _navigationStack[_navigationStack.Count - 1] : _currentContextUid;
    }

    public TaskHandle RequestTransition(uint fromContextUid, uint toContextUid)
    {
        return _transitions.Push(new ContextTransitionTask(this, fromContextUid, toContextUid));
    }

    /// <summary>
    /// The callers fade the screen out to the given colour before they ask.
    /// </summary>
    public TaskHandle RequestTransition(uint fromContextUid, uint toContextUid, Color fadeColor, bool fade)
    {
        return RequestTransition(fromContextUid, toContextUid);
    }

    public void ClearNavigationStack()
    {
        _navigationStack.Clear();
    }

    /// <summary>
    /// Empties the navigation stack down to the given root context.
    /// </summary>
    public void ClearNavigationStack(uint rootContextUid)
    {
        _navigationStack.Clear();
        _navigationStack.Add(rootContextUid);
    }

    private void CompleteTransition(uint fromContextUid, uint toContextUid)
    {
        _navigationStack.Add(fromContextUid);
        _currentContextUid = toContextUid;
        LoadScenes(toContextUid);
    }

    /// <summary>
    /// A level's scene holds its course: it is named after the course.
    /// </summary>
    private void LoadScenes(uint contextUid)
    {
        if (contextUid == FlowState.GolfCourse)
        {
            Application.LoadLevel(UnityService<TransientDataManager>.Instance.CurrentLevelInfo.CourseName);
            return;
        }
        SceneLoaderConfig config = (SceneLoaderConfig)Resources.Load("SceneLoaderConfig", typeof(SceneLoaderConfig));
        SceneLoaderConfig.LoadingInfo info = config.AllContexts.Find(x => (uint)x.ContextId == contextUid);
        if (info == null)
        {
            return;
        }
        if (!string.IsNullOrEmpty(info.MainSceneName))
        {
            Application.LoadLevel(info.MainSceneName);
        }
        foreach (string scene in info.AdditionalSceneNames)
        {
            Application.LoadLevelAdditive(scene);
        }
    }

    /// <summary>
    /// Leaves one context for another on the frame after it starts.
    /// </summary>
    private class ContextTransitionTask : Task
    {
        private readonly GameFlowService _service;
        private readonly uint _fromContextUid;
        private readonly uint _toContextUid;
        private MasterTaskHandle _handle;

        public ContextTransitionTask(GameFlowService service, uint fromContextUid, uint toContextUid)
            : base(service._domain)
        {
            _service = service;
            _fromContextUid = fromContextUid;
            _toContextUid = toContextUid;
        }

        protected override TaskHandle OnStart()
        {
            _handle = new MasterTaskHandle(_service._domain);
            return _handle;
        }

        protected override void Run()
        {
            _service.CompleteTransition(_fromContextUid, _toContextUid);
            _handle.TerminateTask(true);
        }
    }
}
