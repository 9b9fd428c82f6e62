using UnityEngine;

/// <summary>
/// Changes the character's HP by modifyAmount each time its loot sack takes in an instance of the
/// checked prefab: positive amounts heal, negative ones hurt.
/// </summary>
public class ModifyHpWhenPickingUp : MonoBehaviour
{
    public int modifyAmount;

    private CharacterBehaviour character;
    private GameObject prefabToCheck;
    private LootSack lootSack;

    public void Setup(CharacterBehaviour character, GameObject prefabToCheck)
    {
        unsubscribe();
        this.character = character;
        this.prefabToCheck = prefabToCheck;
        lootSack = character.GetComponent<LootSack>();
        if (lootSack != null)
        {
            lootSack.AddedLoot += OnAddedLoot;
        }
    }

    private void OnDestroy()
    {
        unsubscribe();
    }

    private void unsubscribe()
    {
        if (lootSack != null)
        {
            lootSack.AddedLoot -= OnAddedLoot;
        }
        lootSack = null;
    }

    private void OnAddedLoot(GameObject loot)
    {
        if (character == null || loot == null || !isInstanceOfPrefab(loot))
        {
            return;
        }

        if (modifyAmount > 0)
        {
            character.Character.Stats.Heal(modifyAmount);
        }
        else if (modifyAmount < 0)
        {
            character.DealDamage(new Damage
            {
                damage = -modifyAmount,
                origin = loot.transform.position,
                damageType = DamageType.Unblockable
            });
        }
    }

    /// <summary>
    /// Instances carry the prefab's name, with "(Clone)" added when instantiated.
    /// </summary>
    private bool isInstanceOfPrefab(GameObject loot)
    {
        if (prefabToCheck == null)
        {
            return true;
        }

        return baseName(loot.name) == baseName(prefabToCheck.name);
    }

    private static string baseName(string objectName)
    {
        var name = objectName;
        while (name.EndsWith("(Clone)"))
        {
            name = name.Substring(0, name.Length - "(Clone)".Length).TrimEnd();
        }
        return name;
    }
}
