/// <summary>
/// The loading bar's progression: the target it moves to, after a delay, by a step per update.
/// </summary>
public class ContextProgression : UnityService<ContextProgression>
{
    public int TargetProgression { get; private set; }
    public int ProgressionDelay { get; private set; }
    public int ProgressionDelta { get; private set; }

    public void SetTargetProgression(int targetProgression, int progressionDelay = 0, int progressionDelta = 1)
    {
        TargetProgression = targetProgression;
        ProgressionDelay = progressionDelay;
        ProgressionDelta = progressionDelta;
    }
}
