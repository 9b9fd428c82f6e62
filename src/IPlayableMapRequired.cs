/// <summary>
/// Exposes a flag named DestroyWholeGameObjectWhenNotPlayable.
/// </summary>
public interface IPlayableMapRequired
{
	bool DestroyWholeGameObjectWhenNotPlayable { get; }
}
