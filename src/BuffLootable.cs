/*
 * On loot, adds each configured buff to the looter's buff accounting with this lootable as
 * provider. A DOTween delayed call then removes the same buffs after buffLength seconds, and the
 * loot animation plays.
 */
using DG.Tweening;
using UnityEngine;

public class BuffLootable : AbstractCurrencyLoot, IPlayerLootBlock
{
    [SerializeField] private BuffDefinition[] buffs;
    [SerializeField] private float buffLength;

    protected override void lootImpl()
    {
        CharacterBehaviour looter = Looter.GetComponent<CharacterBehaviour>();
        IBuffAccounting buff = looter.BuffAccounting;
        
        foreach (BuffDefinition definition in buffs)
        {
            // Using this object as provider means looting it again overwrites the values instead
            // of adding a second copy.
            buff.AddBuff(this, (int) definition.type, definition.amount);
        }
        
        // The final false makes the delay follow scaled time, so a lowered Time.timeScale also
        // stretches the buff duration.
        DOVirtual.DelayedCall(buffLength, () =>
                                            {
                                                foreach (BuffDefinition definition in buffs)
                                                {
                                                    buff.RemoveBuff(this, (int) definition.type);
                                                }
                                            }, false);

        lootAnimation();
    }

    public bool IsBlockedForPlayer
    {
        // Reports the player as blocked in every case.
        get { return true; }
    }
}
