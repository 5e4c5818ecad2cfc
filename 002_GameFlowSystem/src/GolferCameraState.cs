using UnityEngine;

/// <summary>
/// Frames a golfer: stands at Offset in the target's own axes and looks at LookHeight above it.
/// </summary>
public class GolferCameraState : BaseCameraState
{
    public Vector3 Offset = new Vector3(0f, 1.5f, 4f);
    public float LookHeight = 1f;

    private Transform _target;

    public override CameraState State
    {
        get { return CameraState.Golfer; }
    }

    public void Setup(Transform target)
    {
        _target = target;
    }

    public override void LateExecute()
    {
        CameraTransform.position = _target.position + _target.rotation * Offset;
        CameraTransform.LookAt(_target.position + Vector3.up * LookHeight);
    }
}
