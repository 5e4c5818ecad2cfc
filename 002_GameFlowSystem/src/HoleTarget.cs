using System;

public class HoleTarget : BaseTarget<HoleTarget>
{
    public void Show()
    {
        throw new NotImplementedException();
    }
}
