/// <summary>
/// Handles targets: responsibility and validity checks, priority, handling and quitting a target.
/// </summary>
public interface ITargetHandler
{
	bool IsResponsibleFor(ICharacterTarget target);

	float GetPriority(ICharacterTarget target);

	void Handle(ICharacterTarget target);

	bool IsValidTarget(ICharacterTarget target);

	void Quit(ICharacterTarget target);
}
