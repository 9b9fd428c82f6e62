/*
 * On Start, may spawn a copy of the lootable weapon on the same object, depending on a percentage
 * chance. The copy is a clone of this object with the duplicator removed and its type forced to
 * the original's. It is thrown to a nearby position, and an item feedback icon is shown for
 * feedbackShowTime.
 */
using UnityEngine;

public class WeaponDuplicator : MonoBehaviour
{
    private LootableWeapon weapon;

    [SerializeField]
    private float chance;

    public float Chance
    {
        get { return chance; } 
        set { this.chance = value; }
    }

    [SerializeField]
    private BaseItemDefinition itemRef;

    [SerializeField]
    private float feedbackShowTime;

    private void Start()
    {
        weapon = GetComponent<LootableWeapon>();
        CheckChance(weapon.ContainedWeaponType);
    }

    private void CheckChance(WeaponTypeSpecification weaponType)
    {
        // Unity's integer Random.Range gives 0 to 99, so a chance of 25 duplicates about one time
        // in four, 0 never does, and 100 or more always does.
        if (Random.Range(0, 100) < chance)
        {
            GameObject newWeapon = GameObject.Instantiate(gameObject);
            // Removing the duplicator at once stops the clone from running its own Start and
            // duplicating again.
            DestroyImmediate(newWeapon.GetComponent<WeaponDuplicator>());
            // The clone is given the original's type rather than one it rolls itself.
            newWeapon.GetComponent<LootableWeapon>().ForceType(weaponType);
            SpawnPrefabsInRadius.ExplodeObjectToRandomPosition(newWeapon, transform.position, 0.5f, false);
            ItemFeedbackManager itemFeedbackManager = GameObjectSingleton<SingletonLookup>.Instance
                .InstanceOfType<ItemFeedbackManager>();
            itemFeedbackManager.PlaceBarFeedback(itemRef.Icon, feedbackShowTime);
        }
    }
}
