using System;
using UnityEngine;

public class ParticleImpactFX : MonoBehaviour
{
    public void Play()
    {
        throw new NotImplementedException();
    }

    public void PlayAt(Vector3 position)
    {
        throw new NotImplementedException();
    }

    public void PlayOnce()
    {
        throw new NotImplementedException();
    }

    public void StopOnce(bool clear)
    {
        throw new NotImplementedException();
    }

    public void Stop(bool clear)
    {
        throw new NotImplementedException();
    }
}
