/*
 * Fires a UnityEvent whenever the character's current weapon starts reloading, and follows weapon
 * changes by resubscribing to each new weapon. After enable it waits one frame, then looks up the
 * parent character, subscribes to its weapon changes and hooks the current weapon.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;

public class EventOnReload : MonoBehaviour
{
    public UnityEvent OnReload;

    private CharacterBehaviour character;
    private WeaponInstance currentWeapon;

    void OnEnable()
    {
        // Stops a setup still pending from an earlier enable, so subscriptions are not doubled.
        StopAllCoroutines();
        StartCoroutine(DelayedSetup());
    }

  
    IEnumerator DelayedSetup()
    {
        // Waits one frame before the parent lookup.
        yield return null;
        character = GetComponentInParent<CharacterBehaviour>();
        character.Character.Stats.WeaponChanged += Setup;
        Setup(character.Character.Stats.WeaponItemSlot);
    }
    
    void OnDisable()
    {
        RemoveOldWeapon();

        if (character != null)
        {
            character.Character.Stats.WeaponChanged -= Setup;
        }
    }

    private void Setup(WeaponInstance weapon = null)
    {
        // Detaches the previous weapon first, so only one weapon triggers the event.
        RemoveOldWeapon();
        if (weapon == null)
        {
            return;
        }

        currentWeapon = weapon;
        currentWeapon.IsReloading += DoEvent;
    }

    private void RemoveOldWeapon()
    {
        if (currentWeapon != null)
        {
            currentWeapon.IsReloading -= DoEvent;
        }
    }

    private void DoEvent()
    {
        OnReload.Invoke();
    }
}
