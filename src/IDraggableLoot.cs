/// <summary>
/// Loot with a per-character drag check and a dragged-to-character callback.
/// </summary>
public interface IDraggableLoot
{
	bool IsDraggableBy(CharacterBehaviour character);

	void DraggedToCharacter(CharacterBehaviour character);
}
