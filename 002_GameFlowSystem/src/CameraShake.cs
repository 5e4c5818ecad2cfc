using UnityEngine;

/// <summary>
/// Shakes the camera after its state placed it: each frame a random offset of up to the intensity
/// on each axis, the intensity falling by the decay each frame until it is spent.
/// </summary>
public class CameraShake
{
    private float _intensity;
    private float _decay;

    public void SetCamShake(float intensity, float decay)
    {
        _intensity = intensity;
        _decay = decay;
    }

    public void Update(Transform cameraTransform)
    {
        if (_intensity <= 0f)
        {
            return;
        }

        cameraTransform.position += new Vector3(Random.Range(-_intensity, _intensity), Random.Range(-_intensity, _intensity), Random.Range(-_intensity, _intensity));
        _intensity -= _decay;
    }
}
