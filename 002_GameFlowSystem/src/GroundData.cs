/*
 * Gathers five terrain callbacks as events, each fired by its own Execute method. An Execute
 * method invokes the event only when it has subscribers and discards any exception a handler
 * throws, so a failing handler never reaches the caller. IsEffectPlayed stays true from a
 * subscribed ExecuteOnEffect until Reset clears it. TouchCount is a plain public counter that this
 * class never changes.
 */
using System;

public class GroundData
{
    public event TerrainManager.OnEnterHandler OnEnter;
    public event TerrainManager.OnEffectHandler OnEffect;
    public event TerrainManager.OnStayHandler OnStay;
    public event TerrainManager.OnTouchHandler OnTouch;
    public event TerrainManager.OnExitHandler OnExit;

    public int TouchCount;

    /// <summary>
    /// Reset is the only method here that sets this back to false.
    /// </summary>
    public bool IsEffectPlayed;

    public void ExecuteOnEnter(float distanceToGround)
    {
        // With several subscribers, an exception stops the multicast call, so the handlers after
        // the throwing one are skipped for that call.
        try
        {
            if (OnEnter != null)
            {
                OnEnter(distanceToGround);
            }
        }
        catch (Exception ex)
        {
        }
    }

    public void ExecuteOnEffect(UnityEngine.Vector3 effectPos)
    {
        try
        {
            if (OnEffect != null)
            {
                // Set before the handlers run, so the flag is true even if a handler throws.
                IsEffectPlayed = true;
                OnEffect(effectPos);
            }
        }
        catch (Exception ex)
        {
        }
    }

    public void ExecuteOnStay(float distanceToGround)
    {
        try
        {
            if (OnStay != null)
            {
                OnStay(distanceToGround);
            }
        }
        catch (Exception ex)
        {
        }
    }

    public void ExecuteOnTouch()
    {
        try
        {
            if (OnTouch != null)
            {
                OnTouch();
            }
        }
        catch (Exception ex)
        {
        }
    }

    public void ExecuteOnExit()
    {
        try
        {
            if (OnExit != null)
            {
                OnExit();
            }
        }
        catch (Exception ex)
        {
        }
    }

    public void Reset()
    {
        IsEffectPlayed = false;
    }
}
