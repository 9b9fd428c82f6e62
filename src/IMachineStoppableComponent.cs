/// <summary>
/// Component that exposes a single Stop call.
/// </summary>
public interface IMachineStoppableComponent
{
	void Stop();
}
