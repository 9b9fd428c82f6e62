/// <summary>
/// Single flag telling whether the object can be dropped.
/// </summary>
public interface ICanBeDropped
{
	bool CanBeDropped { get; }
}
