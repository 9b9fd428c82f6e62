/// <summary>
/// Four GUI states: Base, MissionSelect, GoingToGame and Game, numbered 0 to 3.
/// </summary>
public enum GUIState
{
	Base,
	MissionSelect,
	GoingToGame,
	Game
}
