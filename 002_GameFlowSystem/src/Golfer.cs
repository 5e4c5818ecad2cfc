/*
 * A frame-time clock stands in for the golfer's animation: PlayAnim restarts it and stores both
 * handlers, and Update advances it, firing the hit handler after HitTime and the end handler after
 * Length, which also stops playback. While paused the clock holds still.
 */
using UnityEngine;

/// <summary>
/// The golfer: plays one animation at a time, calling its hit handler when the club meets the ball
/// (HitTime seconds in) and its end handler when it is over (Length seconds).
/// </summary>
public class Golfer : ManagerSingleton<Golfer>
{
    public enum AnimState
    {
        PuttSetup,
        PuttIn
    }

    public enum AnimSubState
    {
        None,
        PuttInLaunch
    }

    public Customization customization;

    public float HitTime = 0.4f;

    public float Length = 1f;

    private BaseAnimState.OnAnimHandler _onHit;

    private BaseAnimState.OnAnimHandler _onEnd;

    private float _time;

    private bool _playing;

    private bool _paused;

    public AnimState CurrentAnimState { get; private set; }

    public void PlayAnim(AnimState state, AnimSubState subState, BaseAnimState.OnAnimHandler onHit, BaseAnimState.OnAnimHandler onEnd)
    {
        CurrentAnimState = state;
        _onHit = onHit;
        _onEnd = onEnd;
        // Restarting while playing overwrites the old handlers, so the earlier animation's calls
        // are dropped.
        _time = 0f;
        _playing = true;
    }

    public void UnregisterAnimCallbacks()
    {
        _onHit = null;
        _onEnd = null;
    }

    public void PauseAnim()
    {
        _paused = true;
    }

    public void ResumeAnim()
    {
        _paused = false;
    }

    private void Update()
    {
        if (!_playing || _paused)
        {
            return;
        }
        _time += Time.deltaTime;
        if (_onHit != null && _time >= HitTime)
        {
            // Cleared before the call, so the hit fires once per play.
            BaseAnimState.OnAnimHandler onHit = _onHit;
            _onHit = null;
            onHit();
        }
        // With HitTime 0.4 and Length 1, a slow frame jumping to 1.1 fires hit then end in one
        // Update.
        if (_time >= Length)
        {
            _playing = false;
            BaseAnimState.OnAnimHandler onEnd = _onEnd;
            _onEnd = null;
            if (onEnd != null)
            {
                onEnd();
            }
        }
    }
}
