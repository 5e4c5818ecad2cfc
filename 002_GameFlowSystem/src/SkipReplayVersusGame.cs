public class SkipReplayVersusGame : ManagerSingleton<SkipReplayVersusGame>
{
    /// <summary>
    /// Moves the versus tally past its results.
    /// </summary>
    public void SkipReplayResult()
    {
        EndOfHoleResultMenu tally = FindObjectOfType<EndOfHoleResultMenu>();
        if (tally != null)
        {
            tally.SkipResult();
        }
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
