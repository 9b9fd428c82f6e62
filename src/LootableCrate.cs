using UnityEngine;

/// <summary>
/// A loot crate dropped on the map; a survivor pries it open over time and its contents spill out.
/// </summary>
public class LootableCrate : ProgressLootable
{
    [SerializeField] private SpriteRenderer crateRenderer;
    [SerializeField] private Sprite openedSprite;

    protected override void onFinishedLooting()
    {
        if (crateRenderer != null && openedSprite != null)
        {
            crateRenderer.sprite = openedSprite;
        }
    }

    protected override void onStartUnlocking(CharacterBehaviour character)
    {
        assignLooter(character);
    }
}
