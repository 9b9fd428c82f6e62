/// <summary>
/// Reports whether something is locked.
/// </summary>
public interface IUsableLock
{
	bool IsLocked { get; }
}
