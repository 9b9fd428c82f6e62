/*
 * Run modifier that sets DrawReduced on a shop items asset while active and clears it on disable.
 */
using Sirenix.OdinInspector;
using UnityEngine;

public class LimitVendingMachine : AbstractRunModifier
{
    [SerializeField]
    ShopItemsDefinition shopItems;

    public override void ActivateModifier()
    {
        shopItems.DrawReduced = true;
    }

    public override void DisableModifier()
    {
        shopItems.DrawReduced = false;
    }
}
