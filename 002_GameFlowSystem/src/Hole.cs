using UnityEngine;

/// <summary>
/// The cup: its beam shows where it is from afar, its effect plays when the ball sinks.
/// </summary>
public class Hole : ManagerSingleton<Hole>
{
    public GameObject Beam;

    public ParticleSystem SinkFX;

    private Transform _cachedTransform;

    public Transform CachedTransform
    {
        get
        {
            if (_cachedTransform == null)
            {
                _cachedTransform = transform;
            }
            return _cachedTransform;
        }
    }

    public void Init(Vector3 position)
    {
        CachedTransform.position = position;
    }

    public void ShowBeam(bool show)
    {
        Beam.SetActive(show);
    }

    public void PlaySinkVFX()
    {
        SinkFX.Play();
    }

    /// <summary>
    /// The beam is back for the next shot; a putt hides it while it waits for input.
    /// </summary>
    public void PrepareForNextShot()
    {
        ShowBeam(true);
    }
}
