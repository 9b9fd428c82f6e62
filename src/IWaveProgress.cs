/// <summary>
/// Wave progress as a float and as a text form, with start and cleanup calls.
/// </summary>
public interface IWaveProgress
{
	float Progress { get; }

	string ProgressRepresentation { get; }

	void StartWaveProgress();

	void Cleanup();
}
