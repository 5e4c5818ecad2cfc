using System;

/// <summary>
/// One versus game type: its holes, entry fee and prize, and the names of its text, crest and
/// illustration.
/// </summary>
[Serializable]
public class VersusGameData
{
    public int GameTypeId;
    public VersusGameType Type;
    public int NumberOfHoles;
    public int EntryFee;
    public int WinReward;
    public VersusGameHoleSettings HoleSettings = new VersusGameHoleSettings();
    public string GameNameId;
    public string CrestIconSprite;
    public string NewGameTextureName;
}
