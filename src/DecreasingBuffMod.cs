/*
 * Keeps a weapon buff that starts at the full amount after each reload and shrinks with every
 * shot. Apply hooks the weapon's shot and reload events and sets the initial value.
 */
using UnityEngine;

public class DecreasingBuffMod : IWeaponMod
{
    private readonly float amount;
    private KillObserver killObserver;
    private WeaponInstance myWeapon;
    private readonly float decreaseAmount;
    private WeaponBuffs buffType;

    public DecreasingBuffMod(float value, WeaponBuffs buff, float decrease)
    {
        amount = value;
        decreaseAmount = decrease;
        buffType = buff;
    }

    public void Apply(WeaponInstance instance)
    {
        myWeapon = instance;
        myWeapon.HasShot += UpdateBuff;
        myWeapon.IsReloading += ResetBuff;
        ResetBuff();
    }

    private void ResetBuff()
    {
        myWeapon.BuffAccounting.AddBuff(this, (int)buffType, amount);
    }

    private void UpdateBuff()
    {
        // Shots fired equal clip size minus ammo left; amount 30, decrease 2 and a 12-round clip
        // with 7 left give 30 - 2 * 5 = 20.
        myWeapon.BuffAccounting.AddBuff(this, (int)buffType, amount - decreaseAmount * (myWeapon.AmmoInClip - myWeapon.CurrentAmmoInClip));
    }

    public void Detach(WeaponInstance instance)
    {
        myWeapon.HasShot -= UpdateBuff;
        myWeapon.IsReloading -= ResetBuff;
    }
}
