/*
 * Gives weapons that are added to the inventory bonus mods while the modifier is active.
 * Activation seeds a random generator from GeneratedModSeed and hooks the inventory's ItemAdded
 * event. Each addition schedules a short delayed call, which generates mods for weapons with the
 * handler detached.
 */
using UnityEngine;
using DG.Tweening;
using Random = RandomNumberGeneration.Random;
using Assets.Scripts.Daily;


public class IncreasedWeaponModsMod : AbstractDailyGameModifier
{
    [SerializeField] private Inventory weaponInventory;
    [SerializeField] private int increase = 1;
    
    private Random random;
    
    public override void ActivateModifier()
    {
        random = new Random(GeneratedModSeed);
        // Removing the handler before adding it keeps a repeated activation from subscribing it
        // twice.
        weaponInventory.ItemAdded -= OnItemAdded;
        weaponInventory.ItemAdded += OnItemAdded;
    }
    
    private void OnItemAdded(IEquipable equip, bool systemAdd)
    {
        // The 0.01 second delay moves the mod generation out of the ItemAdded dispatch; false
        // makes the delay follow Unity's time scale.
        DOVirtual.DelayedCall(0.01f, () =>
        {
            weaponInventory.ItemAdded -= OnItemAdded;
            
            // weapon spawning can add new weapons which then cause infinite loop
            if (equip is InventoryWeapon weapon)
            {
                WeaponUpgradeMission.GenerateBonusModsForWeapon(weaponInventory, weapon, 1, random);
            }
            
            weaponInventory.ItemAdded += OnItemAdded;
        }, false);        
    }

    public override void DisableModifier()
    {
        weaponInventory.ItemAdded -= OnItemAdded;
    }
}
