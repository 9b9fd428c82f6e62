/// <summary>
/// Objective source built from sub-sources; it exposes them and a LastSource.
/// </summary>
public interface ICompositeObjectiveSource : IGameObjectiveSource, IIgnoreSubsource
{
	IGameObjectiveSource[] Sources { get; }

	IGameObjectiveSource LastSource { get; }
}
