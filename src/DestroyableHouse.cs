using System;
using UnityEngine;
using UnityEngine.Events;

/// <summary>
/// A building part with health that any damage wears down; when it reaches zero the intact look
/// is swapped for the destroyed one and onDestroyed runs (a car barricade removes itself there).
/// </summary>
public class DestroyableHouse : MonoBehaviour, IDamagable
{
    [SerializeField] private float maxHealth = 200f;
    [SerializeField] private GameObject intactObject;
    [SerializeField] private GameObject destroyedObject;

    public UnityEvent onDestroyed = new UnityEvent();

    private float health;

    public event Action<IDamagable, Damage> ReceivedDamage;
    public event Action<IDamagable, Damage> BeforeDamage;

    public bool IsCompletelyDamaged => health <= 0f;

    public float RemainingLifePercentage => maxHealth > 0f ? Mathf.Clamp01(health / maxHealth) : 0f;

    public Vector3 Position => transform.position;

    private void Awake()
    {
        health = maxHealth;
    }

    /// <summary>
    /// Sets full and current health.
    /// </summary>
    public void SetHealth(float newHealth)
    {
        maxHealth = newHealth;
        health = newHealth;
    }

    public void DealDamage(Damage damage)
    {
        if (IsCompletelyDamaged)
        {
            return;
        }

        BeforeDamage?.Invoke(this, damage);
        health = Mathf.Max(0f, health - damage.damage);
        ReceivedDamage?.Invoke(this, damage);

        if (!IsCompletelyDamaged)
        {
            return;
        }

        if (intactObject != null)
        {
            intactObject.SetActive(false);
        }

        if (destroyedObject != null)
        {
            destroyedObject.SetActive(true);
        }

        onDestroyed.Invoke();
    }

    /// <summary>
    /// Takes a lootable house off the map until it is activated again.
    /// </summary>
    public static void DeactivateLootableHouse(LootableHouse house)
    {
        if (house != null)
        {
            house.gameObject.SetActive(false);
        }
    }
}
