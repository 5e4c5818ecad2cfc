using UnityEngine;

/// <summary>
/// The putt being prepared: its direction and force, driven by the putting states.
/// </summary>
public class PuttingManager : MonoBehaviour
{
    public float CameraCutTimeDelay;

    /// <summary>
    /// The force (m/s) of a full pull, and the pull on screen (pixels) that makes it.
    /// </summary>
    public float MaxForce = 8f;

    public float MaxPullDistance = 300f;

    public Vector3 DesiredForward;

    public float DesiredForce;

    public float DesiredForceRatio;

    public void ResetForNextShot()
    {
        DesiredForce = 0f;
        DesiredForceRatio = 0f;
    }

    /// <summary>
    /// The putt starts aimed at the hole, with the putting target on the ball.
    /// </summary>
    public void PrepareForNextShot()
    {
        Vector3 toHole = ManagerSingleton<Hole>.Instance.CachedTransform.position - Ball.Instance.RawPosition;
        toHole.y = 0f;
        DesiredForward = toHole.normalized;
        SetPull(Vector2.zero);
    }

    /// <summary>
    /// pull is the drag back from the press, in screen pixels: its length sets the force, and the putt
    /// goes the opposite way, turned from the screen onto the ground by the camera. The putting target
    /// goes where the ball would stop on flat ground of the current friction.
    /// </summary>
    public void SetPull(Vector2 pull)
    {
        DesiredForceRatio = Mathf.Clamp01(pull.magnitude / MaxPullDistance);
        DesiredForce = DesiredForceRatio * MaxForce;
        if (pull != Vector2.zero)
        {
            CameraController cam = ManagerSingleton<CameraController>.Instance;
            Vector3 forward = cam.GetForward();
            forward.y = 0f;
            Vector3 right = cam.GetRight();
            right.y = 0f;
            DesiredForward = (right.normalized * pull.x + forward.normalized * pull.y).normalized;
        }

        GroundSetting setting = TerrainManager.Instance.CurrentGround.setting;
        float deceleration = setting != null ? setting.GetActualFriction() * GameConst.kGravity : 0f;
        float rollDistance = deceleration > 0f ? DesiredForce * DesiredForce / (2f * deceleration) : 0f;
        ManagerSingleton<PuttingTarget>.Instance.SetPosition(Ball.Instance.RawPosition + DesiredForward * rollDistance);
    }
}
