/// <summary>
/// A message dispatched by MessageManager to the handlers registered under its name.
/// </summary>
public class Message : IMessage
{
    private string _name;

    public Message(string name)
    {
        _name = name;
    }

    public string Name
    {
        get { return _name; }
    }
}
