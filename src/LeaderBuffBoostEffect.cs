/*
 * Character boost that adds a set of buffs to a character's buff accounting, keyed by this asset,
 * and removes them by type on disable.
 */
using System.Linq;
using UnityEngine;

public class LeaderBuffBoostEffect : AbstractCharacterBoostEffect
{
    [SerializeField]
    private BuffDefinition[] buffs;

    [SerializeField]
    string description;

    /// <summary>
    /// Each buff amount is shown as a percentage in the format slots in order, so 0.25 becomes "25"
    /// for {0}.
    /// </summary>
    public override string Description => 
        string.Format(Loca.Get(description), buffs.Select(t => (t.amount * 100).ToString()).ToArray());

    public override void ActivateBoostForCharacter(CharacterBehaviour character)
    {
        var  buffAccounting = character.BuffAccounting;
        foreach (var buff in buffs)
        {
            // The buff type is passed as its int value, which RemoveBuff also uses.
            buffAccounting.AddBuff(this, (int)buff.type, buff.amount);
        }
    }

    public override void DisableBoostForCharacter(CharacterBehaviour character)
    {
        var  buffAccounting = character.BuffAccounting;
        foreach (var buff in buffs)
        {
            buffAccounting.RemoveBuff(this, (int)buff.type);
        }
    }
}
