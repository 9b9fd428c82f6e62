/// <summary>
/// Scope of an IRunModifier: Character (0) or Game (1).
/// </summary>
public enum ModifierScope
{
	Character,
	Game
}
