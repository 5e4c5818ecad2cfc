/// <summary>
/// An empty interface: a type is marked only by implementing it.
/// </summary>
public interface IMessage
{
}
