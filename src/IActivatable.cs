/// <summary>
/// Contract for an activatable object: readiness, identifier, cooldown, Activate and a
/// NotEnoughResources callback.
/// </summary>
public interface IActivatable
{
	bool IsReady { get; }

	string Identifier { get; }

	float Cooldown { get; }

	void Activate();

	void NotEnoughResources();
}
