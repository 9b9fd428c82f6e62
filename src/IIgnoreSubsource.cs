/// <summary>
/// Marks an objective sub-source to be ignored on the next draw.
/// </summary>
public interface IIgnoreSubsource
{
	void IgnoreOnNextDraw(IGameObjectiveSource source);
}
