/*
 * On a hit taken outside the cooldown, spawns the invincibility prefab under the parent character
 * and destroys it after invincibilityDuration seconds.
 */
using UnityEngine;

public class InvincibleAfterBeingHit : MonoBehaviour
{
    /// <summary>
    /// The cooldown drops by one second per level; level 5 gives 30 seconds.
    /// </summary>
    public float Cooldown => 35 - myChar.Character.Stats.Level;
    [SerializeField] private float invincibilityDuration = 5;

    private float activationTime;

    [SerializeField] private GameObject invincibilityPrefab;

    private CharacterBehaviour myChar;

    private void Start()
    {
        myChar = GetComponentInParent<CharacterBehaviour>();
        myChar.ReceivedDamage += TriggerShield;
    }

    private void TriggerShield(IDamagable damagable, Damage damage)
    {
        // activationTime starts at 0, so hits taken before Cooldown seconds of game time have
        // passed are ignored too.
        if (Time.time <= activationTime + Cooldown)
        {
            return;
        }

        var instance = Instantiate(invincibilityPrefab, myChar.transform);
        activationTime = Time.time;
        Destroy(instance, invincibilityDuration);
    }

    private void OnDestroy()
    {
        myChar.ReceivedDamage -= TriggerShield;
    }
}
