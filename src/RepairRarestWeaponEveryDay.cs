/*
 * Each day, repairs the not-yet-repaired inventory weapon with the highest rarity index. If that
 * rarity is in validRaritiesForMods, it also adds one freshly rolled mod whose factory is not
 * already an effect mod on the weapon. The repaired weapon stays in recentRepairedWeapon until the
 * bus exits and the trigger runs. The trigger shows the weapon icon with a rarity-tinted child
 * sprite, the hammer animation and a checkbox, then clears the reference.
 */
using System.Collections.Generic;
using System.Linq;
using DG.Tweening;
using UnityEngine;

public class RepairRarestWeaponEveryDay : AbstractDayRangeTriggeredRoom
{
    [SerializeField] private Inventory weaponInventory;
    [SerializeField] private Rarity[] validRaritiesForMods;
    [SerializeField] private GameObject weaponFeedback;
    [SerializeField] private Animator hammerAnimator;
    [SerializeField] private RoomFeedbackIcon checkboxFeedback;
    /// <summary>
    /// Set by RepairWeapon and cleared by DoTrigger, so the feedback plays once per repair.
    /// </summary>
    private InventoryWeapon recentRepairedWeapon;

    public override int DaysNeededToPass
    {
        get { return 0; }
    }

    protected override void Start()
    {
        base.Start();
        weaponFeedback.SetActive(false);
    }

    protected override void IncreaseDaysPassed()
    {
        RepairWeapon();
    }

    protected override void AfterBusExit()
    {
        CheckTrigger();
    }

    protected override void DoTrigger()
    {
        if (recentRepairedWeapon == null)
        {
            return;
        }
        
        checkboxFeedback.PlayFeedback();

        weaponFeedback.SetActive(true);
        SetImageForInstance(weaponFeedback.transform, recentRepairedWeapon);
        hammerAnimator.SetTrigger("hammer");
        // Hides the weapon display after 2.5 seconds of scaled time.
        DOVirtual.DelayedCall(2.5f, () => weaponFeedback.SetActive(false), false);

        recentRepairedWeapon = null;
    }

    private void SetImageForInstance(Transform instance, IEquipable item)
    {
        if (item is InventoryWeapon weapon)
        {
            SpriteRenderer mainSprite = instance.GetComponent<SpriteRenderer>();
            mainSprite.sprite = item.Icon;
            
            // Takes the first child SpriteRenderer other than the root one and tints it with the
            // weapon's rarity colour.
            var sr = instance.GetComponentsInChildren<SpriteRenderer>().FirstOrDefault(t => t != mainSprite);
            if (sr != null)
            {
                sr.color = weapon.BuildInformation.WeaponType.Rarity.Color;
            }
        }
    }

    private void RepairWeapon()
    {
        var invWeapons = weaponInventory.EquipablesInInventory.Select(t => t as InventoryWeapon).Where(t => !t.IsRepaired).ToArray();
        // Sorting descending by rarity index puts the rarest weapon first; OrderByDescending is
        // stable, so ties keep inventory order.
        var rarestWeapon = invWeapons.OrderByDescending(t => t.BuildInformation.WeaponType.Rarity.Index).ToArray();
        if (rarestWeapon.Length > 0)
        {
            InventoryWeapon w = rarestWeapon[0];
            WeaponBuildInformation info = w.BuildInformation;
            w.Repair(false);
            recentRepairedWeapon = w;

            if (validRaritiesForMods.Contains(info.WeaponType.Rarity))
            {
                List<WeaponModSpec> mods = info.ModSpecifications.ToList();
                // Only effect mods already on the weapon are excluded from the pool, so the roll
                // cannot duplicate one of them.
                var augmentationMods =
                    mods.Select(t => t.ModFactory).Where(t => t.IsEffectMod);
                var availableMods = 
                    info.WeaponType.AllAvailableModifiers.Select(t => t.modFactory).Except(augmentationMods).ToList();
                // With nothing left to roll, the weapon stays repaired and still gets feedback,
                // but gains no mod.
                if (availableMods.Count == 0)
                {
                    return;
                }
                
                WeaponModSpec newMod = WeaponBuilder.RollSingleNewMod(availableMods);
                mods.Add(newMod);
                // The extended list is written back to the build information as a new array.
                info.ModSpecifications = mods.ToArray();
            }
        }
    }
}
