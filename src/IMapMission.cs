/// <summary>
/// An INeedsOpenGateMission that also exposes MissionMapSettings.
/// </summary>
public interface IMapMission : INeedsOpenGateMission
{
	MissionMapSettings MapSettings { get; }
}
