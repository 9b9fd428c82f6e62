/*
 * Target that a single explosive hit wrecks; every other damage type is ignored. On that hit it
 * raises BeforeDamage and ReceivedDamage, then shows one object and hides another, each only if
 * assigned. Life is all or nothing, so RemainingLifePercentage is either 1 or 0.
 */
using UnityEngine;
using System;

public class DestroyableObject : MonoBehaviour, IDamagable
{
    [SerializeField] private GameObject objectToShow;
    [SerializeField] private GameObject objectToHide;

    public bool IsCompletelyDamaged => !intact;

    private bool intact = true;

    public float RemainingLifePercentage => intact ? 1 : 0;

    public Vector3 Position => transform.position;

    public event Action<IDamagable, Damage> ReceivedDamage;
    public event Action<IDamagable, Damage> BeforeDamage;

    public void DealDamage(Damage damage)
    {
        if (IsCompletelyDamaged)
            return;

        if (damage.damageType != DamageType.Explosive)
            return;

        // intact is cleared before the events fire, so handlers already see IsCompletelyDamaged as
        // true.
        intact = false;

        this.BeforeDamage?.Invoke(this, damage);
        this.ReceivedDamage?.Invoke(this, damage);

        if (!IsCompletelyDamaged)
            return;

        if (objectToShow != null)
            objectToShow.SetActive(true);

        if (objectToHide != null)
            objectToHide.SetActive(false);
    }
}
