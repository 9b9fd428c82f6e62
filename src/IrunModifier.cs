/// <summary>
/// Run modifier with activate and disable calls, a scope and a reset flag.
/// </summary>
public interface IRunModifier
{
	void ActivateModifier();

	void DisableModifier();

	ModifierScope Scope { get; }

	bool NeedsReset { get; }
}
