/// <summary>
/// A mission that leaves the base, so the gate opens for the trip out.
/// </summary>
public interface INeedsOpenGateMission
{
}
