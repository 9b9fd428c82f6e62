/*
 * Applies a set of buffs to a character and removes them length seconds later, using itself as the
 * owner key.
 */
using DG.Tweening;
using UnityEngine;

public class CharacterBuffer : MonoBehaviour
{
    [SerializeField] private BuffDefinition[] buffs;
    [SerializeField] private int length;

    public void BuffCharacter(CharacterBehaviour character)
    {
        foreach (var buff in buffs)
        {
            character.BuffAccounting.AddBuff(this, (int) buff.type, buff.amount);
        }
        
        // The delay ignores time scale, so pausing the game does not lengthen the buff.
        DOVirtual.DelayedCall(length, () =>
        {
            RemoveBuffs(character);
        }, true);
    }

    private void RemoveBuffs(CharacterBehaviour character)
    {
        foreach (var buff in buffs)
        {
            character.BuffAccounting.RemoveBuff(this, (int) buff.type);
        }
    }
}
