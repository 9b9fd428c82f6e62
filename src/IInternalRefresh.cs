/// <summary>
/// Marks a scriptable list that refreshes its own entries.
/// </summary>
public interface IInternalRefresh
{
}
