/*
 * Finds the configured versus game type with a given id.
 */
using System;

public class VersusGameDataSettings : ConfigPattern<VersusGameDataSettings, VersusGameSettings>
{
    public VersusGameData GetVersusGameData(int gameTypeId)
    {
        // Null when none matches.
        return Array.Find(Config.VersusGames, x => x.GameTypeId == gameTypeId);
    }
}
