using UnityEngine;

/// <summary>
/// One particle effect of the ball (impact, splash, trail, power-up) on its ParticleSystem. Play
/// starts it over; PlayOnce and StopOnce change nothing when it already plays or is stopped, so they
/// can be called every frame.
/// </summary>
public class ParticleImpactFX : MonoBehaviour
{
    private ParticleSystem _particles;

    private ParticleSystem Particles
    {
        get
        {
            if (_particles == null)
            {
                _particles = GetComponent<ParticleSystem>();
            }
            return _particles;
        }
    }

    public void Play()
    {
        Stop(true);
        Particles.Play();
    }

    public void PlayAt(Vector3 position)
    {
        transform.position = position;
        Play();
    }

    public void PlayOnce()
    {
        if (!Particles.isPlaying)
        {
            Particles.Play();
        }
    }

    public void StopOnce(bool clear)
    {
        if (Particles.isPlaying)
        {
            Stop(clear);
        }
    }

    public void Stop(bool clear)
    {
        Particles.Stop();
        if (clear)
        {
            Particles.Clear();
        }
    }
}
