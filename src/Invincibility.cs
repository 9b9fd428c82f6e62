/*
 * Adds an Invincible buff to the parent character in Start and removes it in OnDestroy, so the
 * buff lasts as long as this object exists.
 */
using DG.Tweening;
using UnityEngine;

public class Invincibility : MonoBehaviour
{
    private CharacterBehaviour character;

    private void Start()
    {
        character = GetComponentInParent<CharacterBehaviour>();
        character?.BuffAccounting.AddBuff(this, (int) BuffType.Invincible, 1);
    }

    private void OnDestroy()
    {
        character?.BuffAccounting.RemoveBuff(this, (int) BuffType.Invincible);
    }
}
