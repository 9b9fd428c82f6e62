/*
 * When the parent character kills a StupidEnemy, heals it by 1 plus its level with probability
 * chance. The KillObserver handler is added in Start and removed in OnDestroy if the observer was
 * found.
 */
using UnityEngine;

public class LifeOnKillChance : MonoBehaviour
{
    [SerializeField] private float chance;
    private CharacterBehaviour myChar;
    private KillObserver killObserver;

    public float LifeAmount => 1 + myChar.Character.Stats.Level;

    private void Start()
    {
        myChar = GetComponentInParent<CharacterBehaviour>();
        killObserver = GameObjectSingleton<SingletonLookup>.Instance.InstanceOfType<KillObserver>();
        killObserver.DestroyedDamagable += checkLifeOnKill;
    }

    private void OnDestroy()
    {
        if (killObserver != null)
        {
            killObserver.DestroyedDamagable -= checkLifeOnKill;
        }
    }

    private void checkLifeOnKill(IDamagable damagable, IDamageDealer damageDealer)
    {
        var stupidEnemy = damagable as StupidEnemy;
        if (damageDealer == myChar && stupidEnemy != null)
        {
            if (!damagable.IsCompletelyDamaged)
            {
                return;
            }
            // A roll above chance skips the heal; chance 0.25 heals on about a quarter of kills.
            if (Random.Range(0f, 1f) > chance)
            {
                return;
            }
            myChar.Character.Stats.Heal(LifeAmount);
        }
    }
}
