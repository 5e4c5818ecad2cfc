using System;

public class InGameSound : ManagerSingleton<InGameSound>
{
    public void PlayRollingSFX()
    {
        throw new NotImplementedException();
    }

    public void PlayRollingSFX(TerrainManager.GroundType groundType)
    {
        throw new NotImplementedException();
    }

    public void StopRollingSFX()
    {
        throw new NotImplementedException();
    }

    public void PlayLandSFX(TerrainManager.GroundType groundType, float velocityY)
    {
        throw new NotImplementedException();
    }

    public void PlayWaterSFX()
    {
        throw new NotImplementedException();
    }

    public void PlaySinkSFX()
    {
        throw new NotImplementedException();
    }

    public void PlayEndingMusic()
    {
        throw new NotImplementedException();
    }

    public void PlayEndingMusic(bool isVictory)
    {
        throw new NotImplementedException();
    }
}
