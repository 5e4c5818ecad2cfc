using System;

public class SkipReplayVersusGame : ManagerSingleton<SkipReplayVersusGame>
{
    public void SkipReplayResult()
    {
        throw new NotImplementedException();
    }

    public void DestroyTally()
    {
        throw new NotImplementedException();
    }
}
