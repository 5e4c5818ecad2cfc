using System;

public class FlagFeedback : ManagerSingleton<FlagFeedback>
{
    public void Open()
    {
        throw new NotImplementedException();
    }

    public void Close()
    {
        throw new NotImplementedException();
    }
}
