/// <summary>
/// Exposes one method, DoUpdate, which takes no arguments.
/// </summary>
public interface IUpdate
{
	void DoUpdate();
}
