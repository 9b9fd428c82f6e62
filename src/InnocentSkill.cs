/*
 * When the parent character becomes completely damaged, lowers the zombie threat level by an
 * amount that grows with level.
 */
using UnityEngine;

public class InnocentSkill : MonoBehaviour
{
    private CharacterBehaviour myChar;
    private ZombieThreatManager threatManager;
    private bool wasCompletelyDamaged;

    /// <summary>
    /// Integer division: levels 0 to 4 give 1, levels 5 to 9 give 2, and from level 50 upward the
    /// value is capped at 11.
    /// </summary>
    public int ThreatDecrease => 1 + Mathf.Clamp(myChar.Character.Stats.Level / 5, 0, 10);

    private void Start()
    {
        myChar = GetComponentInParent<CharacterBehaviour>();
        threatManager = GameObjectSingleton<SingletonLookup>.Instance.InstanceOfType<ZombieThreatManager>();
        myChar.ReceivedDamage += DeadCheck;
    }

    private void DeadCheck(IDamagable damagable, Damage damage)
    {
        // Runs only on the hit that made the character fully damaged.
        if (myChar.IsCompletelyDamaged && !wasCompletelyDamaged)
        {
            threatManager.ZombieThreatLevel -= ThreatDecrease;
        }
        wasCompletelyDamaged = myChar.IsCompletelyDamaged;
    }
}
