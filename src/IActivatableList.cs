/// <summary>
/// Exposes a set of IActivatable items and a lookup by identifier string.
/// </summary>
public interface IActivatableList
{
	IActivatable[] Activatables { get; }

	IActivatable ActivatableWithId(string id);
}
