using UnityEngine;

/// <summary>
/// The camera's settings saved at start, put back on restart: its lens (the states place it).
/// </summary>
public class CameraSetting
{
    private float _fieldOfView;
    private float _nearClipPlane;

    public void Save(Camera camera)
    {
        _fieldOfView = camera.fieldOfView;
        _nearClipPlane = camera.nearClipPlane;
    }

    public void Restore(Camera camera)
    {
        camera.fieldOfView = _fieldOfView;
        camera.nearClipPlane = _nearClipPlane;
    }
}
