/*
 * Idle aiming state for putting. Entry opens the flag feedback, sets up the putting camera for the
 * current distance to the hole, and shows the aim targets and the power-up, chip/putt and emote
 * buttons, which Out hides again. Each frame it waits for a new press near the ball to begin the
 * pull.
 */
using UnityEngine;

public class StatePuttWaitForInput : State<PuttingStateMachine, PuttingManager, PuttingStateMachine.States>
{
    public StatePuttWaitForInput()
    {
    }

    public override void Init()
    {
    }

    public override void In()
    {
        ManagerSingleton<FlagFeedback>.Instance.Open();
        ManagerSingleton<CameraController>.Instance.PuttingCamera.SetupCamera(ManagerSingleton<SimulationStats>.Instance.DistanceToHoleThisShot);
        ManagerSingleton<Hole>.Instance.ShowBeam(false);
        ManagerSingleton<GridTarget>.Instance.Show();
        ManagerSingleton<HoleTarget>.Instance.Show();
        FtueManager.Instance.OnPuttWait();
        ManagerSingleton<HUDController>.Instance.ShowPowerUpButton(true);
        ManagerSingleton<HUDController>.Instance.ShowChipPuttButton(true);
        ManagerSingleton<HUDController>.Instance.ShowEmoteButton(true);
    }

    public override void Execute()
    {
        ManagerSingleton<HUDController>.Instance.UpdateShotMarkerCursorAppearing();
        if (UnityService<InputController>.Instance.JustPressed)
        {
            Vector3 ballScreenPos = ManagerSingleton<CameraController>.Instance.CachedCamera.WorldToScreenPoint(Ball.Instance.CachedTransform.position);
            // Distance is measured in screen coordinates between the press and the ball's
            // projected position.
            float pressDistance = (UnityService<InputController>.Instance.PressPosition - new Vector2(ballScreenPos.x, ballScreenPos.y)).magnitude;
            // A pull starts only if the press is within 100 screen units, no mulligan has been
            // applied, and the emotes menu exists and allows aiming. For example, with the ball at
            // (400,300) and a press at (460,380), the distance is exactly 100, so the press is
            // ignored.
            if (pressDistance < 100f && !ManagerSingleton<SimulationStats>.Instance.MulliganApplied && ManagerSingleton<EmotesMenu>.Instance != null && ManagerSingleton<EmotesMenu>.Instance.CanAimWithGolfer())
            {
                // An open emote is closed before the pull begins.
                if (ManagerSingleton<EmotesMenu>.Instance.IsCurrentEmoteOpen())
                {
                    ManagerSingleton<EmotesMenu>.Instance.HideCurrentEmote();
                }
                SM.ChangeState(PuttingStateMachine.States.StatePuttPull);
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
        ManagerSingleton<HUDController>.Instance.ShowPowerUpButton(false);
        ManagerSingleton<HUDController>.Instance.ShowChipPuttButton(false);
        ManagerSingleton<HUDController>.Instance.ShowEmoteButton(false);
    }
}
