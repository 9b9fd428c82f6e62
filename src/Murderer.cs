/*
 * Gives the owning character a level-scaled chance to instantly kill some of the enemies it
 * damages. Start subscribes checkMurderSkill to the damage event of the shared KillObserver, and
 * OnDestroy unsubscribes it.
 */
using System.Linq;
using UnityEngine;

public class Murderer : MonoBehaviour
{
    private CharacterBehaviour myChar;
    [SerializeField]
    private Rarity[] targetTypes;
    private KillObserver killObserver;

    public float MurderChance
    {
        get
        {
            // The chance grows linearly with level: level 0 gives 0.02, level 4 gives 0.10, and
            // level 49 reaches 1.0.
            return 0.02f + 0.02f * myChar.Character.Stats.Level;
        }
    }

    private void Start()
    {
        myChar = GetComponentInParent<CharacterBehaviour>();
        killObserver = GameObjectSingleton<SingletonLookup>.Instance.InstanceOfType<KillObserver>();
        killObserver.DamagedDamagable += checkMurderSkill;
    }

    private void OnDestroy()
    {
        if (killObserver != null)
        {
            killObserver.DamagedDamagable -= checkMurderSkill;
        }
    }

    private void checkMurderSkill(IDamagable damagable, Damage damage)
    {
        var stupidEnemy = damagable as StupidEnemy;
        // A hit qualifies only if this character dealt it to a StupidEnemy whose rarity is listed
        // in targetTypes.
        if (damage.dealer != myChar || stupidEnemy == null ||
            !targetTypes.Contains(stupidEnemy.TypeStats.Rarity))
        {
            return;
        }
        
        if (Random.Range(0f, 1f) <= MurderChance)
        {
            // The follow-up hit deals exactly the enemy's remaining health, credited to this
            // character.
            stupidEnemy.DealDamage(new Damage() {damage = stupidEnemy.CurrentHealth, dealer = myChar, damageType = DamageType.Normal});
        }
    }
}
