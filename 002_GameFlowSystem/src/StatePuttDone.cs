/*
 * Final putting state: while the ball is still rolling, a double click fast-forwards its motion. A
 * straight ray from the ball toward the target on layer 21 is tested first, and fast-forward is
 * skipped when that ray meets the hole entry.
 */
using UnityEngine;

public class StatePuttDone : State<PuttingStateMachine, PuttingManager, PuttingStateMachine.States>
{
    private RaycastHit hit;
    private Ray ray;
    private bool hitHole;
    private Vector3 toTarget;
    private Vector3 direction;
    private float distance;
    /// <summary>
    /// Bit mask selecting layer 21 only.
    /// </summary>
    public LayerMask layer = 1 << 21;

    public override void Init()
    {
    }

    public override void In()
    {
    }

    public override void Execute()
    {
        if (Ball.Instance._putting && UnityService<InputController>.Instance.HasDoubleClicked)
        {
            bool fastForward = true;
            Camera cam = CameraController.Instance.GetComponent<Camera>();
            ray = cam.ScreenPointToRay(Input.mousePosition);


            // Dividing by the magnitude gives the unit direction, and the ray stops at the target
            // distance.
            toTarget = PuttingTarget.Instance.transform.position - Ball.Instance.transform.position;
            distance = toTarget.magnitude;
            direction = toTarget / distance;

            if (Physics.Raycast(Ball.Instance.transform.position, direction, out hit, distance, layer.value))
            {
                // A clear line into the hole suppresses fast-forward; any other hit, or no hit,
                // lets it run.
                if (hit.collider.tag.Equals("HoleEntry"))
                {
                    fastForward = false;
                    Debug.DrawLine(Ball.Instance.transform.position, hit.point, Color.red, 5);
                }
            }

            if (fastForward)
            {
                Ball.Instance.SuperFastForward();
            }
        }
    }

    public override void FixedExecute()
    {
    }

    public override void LateExecute()
    {
    }

    public override void Out()
    {
    }
}
