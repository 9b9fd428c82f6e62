/// <summary>
/// Named rating component with start-tracking and stop-tracking calls.
/// </summary>
public interface IRunRatable
{
	string Name { get; }

	void StartTracking();

	void StopTracking();
}
