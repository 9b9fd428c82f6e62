/*
 * A lootable tree whose visual loot is hidden and whose destroyable object is shown once looting
 * finishes, with the unlocking character assigned as looter.
 */
using RandomNumberGeneration;
using UnityEngine;

public class LootableTree : ProgressLootable
{
    [SerializeField] private GameObject visualLootHolder;
    [SerializeField] private GameObject destroyable;

    protected override void onFinishedLooting()
    {
        visualLootHolder.SetActive(false);
        destroyable.SetActive(true);
    }

    protected override void onStartUnlocking(CharacterBehaviour character)
    {
        assignLooter(character);
    }
}
