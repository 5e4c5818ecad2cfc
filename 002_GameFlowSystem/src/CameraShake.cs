using System;
using UnityEngine;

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
        throw new NotImplementedException();
    }
}
