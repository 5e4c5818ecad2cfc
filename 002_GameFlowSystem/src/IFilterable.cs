/// <summary>
/// An item that decides whether it passes a filter.
/// </summary>
public interface IFilterable<T>
{
    bool Filter(T filter);
}
