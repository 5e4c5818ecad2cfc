using System;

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

    public void PlayAnim(AnimState state, AnimSubState subState, BaseAnimState.OnAnimHandler onHit, BaseAnimState.OnAnimHandler onEnd)
    {
        throw new NotImplementedException();
    }

    public void UnregisterAnimCallbacks()
    {
        throw new NotImplementedException();
    }

    public void PauseAnim()
    {
        throw new NotImplementedException();
    }

    public void ResumeAnim()
    {
        throw new NotImplementedException();
    }
}
