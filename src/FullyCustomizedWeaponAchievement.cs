/*
 * Unlocks when any weapon is upgraded to at least maxTier. On enable a coroutine looks up the
 * weapon manager, retrying once per frame until SingletonLookup returns it, and only then
 * subscribes OnWeaponUpgraded.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using Pathfinding;
public class FullyCustomizedWeaponAchievement : AbstractAchievement
{

    [SerializeField]
    private int maxTier = 4;

    private CustomWeaponManager weaponManager = null;
    private bool hasUpgradedWeapon = false;

    protected override void OnEnable()
    {
        base.OnEnable();
        StartCoroutine(deferedShopResolve());
    }

    private IEnumerator deferedShopResolve()
    {
        // Polling lets the manager register after this component enables; each pass waits one
        // frame.
        while (weaponManager == null)
        {
            weaponManager = GameObjectSingleton<SingletonLookup>.Instance.InstanceOfType<CustomWeaponManager>();
            yield return null;
        }
        weaponManager.OnWeaponUpgraded += OnWeaponUpgraded;
    }

    protected override void OnDisable()
    {
        base.OnDisable();
        if (weaponManager != null)
        {
            weaponManager.OnWeaponUpgraded -= OnWeaponUpgraded;
        }
    }

    private void OnWeaponUpgraded(CustomWeaponSlot slot)
    {
        // Tier is compared inclusively: with maxTier 4, a tier-4 weapon counts and tier 3 returns.
        if (slot.InventoryInstance.BuildInformation.Tier < maxTier) { return; }
        hasUpgradedWeapon = true;
        CheckAchievement();
    }

    public override void CheckAchievement()
    {
        if (hasUpgradedWeapon)
        {
            Unlocked = true;
        }
    }
}
