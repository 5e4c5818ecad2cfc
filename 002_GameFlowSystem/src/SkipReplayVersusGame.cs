using System;

public class SkipReplayVersusGame : ManagerSingleton<SkipReplayVersusGame>
{
    public void SkipReplayResult()
    {
        throw new NotImplementedException();
    }

    /// <summary>
    /// Removes the versus tally from the scene.
    /// </summary>
    public void DestroyTally()
    {
        EndOfHoleResultMenu tally = FindObjectOfType<EndOfHoleResultMenu>();
        if (tally != null)
        {
            Destroy(tally.gameObject);
        }
    }
}
