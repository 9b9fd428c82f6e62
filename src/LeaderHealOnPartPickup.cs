/*
 * Character boost that adds a ModifyHpWhenPickingUp component to the character, set up with a
 * prefab to watch and a heal amount, and destroys that component on disable.
 */
using Sirenix.OdinInspector;
using UnityEngine;

public class LeaderHealOnPartPickup : AbstractCharacterBoostEffect
{
    [SerializeField]
    int amount;

    [SerializeField]
    private GameObject prefabToCheck;

    [SerializeField]
    private string description;
    public override string Description => string.Format(Loca.Get(description), amount.ToString());

    CharacterBehaviour currentCharacter;

    ModifyHpWhenPickingUp currentHpMod;

    KillObserver killObserver;

    LootSack characterLootsack;

    public override void ActivateBoostForCharacter(CharacterBehaviour character)
    {
        currentCharacter = character;
        // Each activation adds a new component; the field keeps only the latest, and that is the
        // one disabling destroys.
        currentHpMod = currentCharacter.gameObject.AddComponent<ModifyHpWhenPickingUp>();
        currentHpMod.Setup(character, prefabToCheck);
        currentHpMod.modifyAmount = amount;
    }

    public override void DisableBoostForCharacter(CharacterBehaviour character)
    {
        // Skipped for a null character. Otherwise the stored component is destroyed, whatever
        // character is passed.
        if(character != null)
        {
            Destroy(currentHpMod);
        }
    }
}
