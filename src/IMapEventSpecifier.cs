/// <summary>
/// Exposes a PickedModifierEvent of type AbstractGameEvent.
/// </summary>
public interface IMapEventSpecifier
{
	AbstractGameEvent PickedModifierEvent { get; }
}
