/*
 * While attached, keeps one prefab instance parented to the weapon's character so it moves with
 * the character; Detach destroys the instance made by Apply.
 */
using UnityEngine;

public class GiveCharacterPrefabMod : IWeaponMod
{
    private readonly float amount;

    private GameObject prefabTospawn;
    private GameObject prefabInstance;

    public GiveCharacterPrefabMod(GameObject prefab, float value)
    {
        prefabTospawn = prefab;
        amount = value;
    }

    public void Apply(WeaponInstance weapon)
    {
        prefabInstance = Object.Instantiate(prefabTospawn, weapon.Character.transform);
    }

    public void Detach(WeaponInstance weapon)
    {
        Object.Destroy(prefabInstance);
    }
}
