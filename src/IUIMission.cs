/// <summary>
/// A mission played out in the base's interface instead of on a map.
/// </summary>
public interface IUIMission
{
}
