using System;

public class EmotesMenu : ManagerSingleton<EmotesMenu>
{
    public bool CanAimWithGolfer()
    {
        throw new NotImplementedException();
    }

    public bool IsCurrentEmoteOpen()
    {
        throw new NotImplementedException();
    }

    public void HideCurrentEmote()
    {
        throw new NotImplementedException();
    }
}
