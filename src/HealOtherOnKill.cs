/*
 * When the parent character's killing blow finishes a StupidEnemy, this rolls a chance and heals
 * one randomly chosen alive teammate near this object. Start subscribes to the KillObserver's
 * DestroyedDamagable event and OnDestroy unsubscribes. The handler checks the dealer, the enemy
 * type and full damage before it collects in-range teammates into a reused list.
 */
using System.Collections.Generic;
using UnityEngine;

public class HealOtherOnKill : MonoBehaviour
{
    [SerializeField] private float chance;
    [SerializeField] private LayerMask mask;
    [SerializeField]
    private float radius;

    /// <summary>
    /// The heal grows with level: level 0 heals 1 and level 4 heals 5.
    /// </summary>
    public float LifeAmount => 1 + myChar.Character.Stats.Level;
    private CharacterBehaviour myChar;
    private KillObserver killObserver;
    private readonly List<CharacterBehaviour> charCache = new List<CharacterBehaviour>();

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

    private void checkLifeOnKill(IDamagable damagable, IDamageDealer dealer)
    {
        var stupidEnemy = damagable as StupidEnemy;
        if (dealer == myChar && stupidEnemy != null)
        {
            if (!damagable.IsCompletelyDamaged)
            {
                return;
            }
            // A roll above chance skips the heal, so chance 0.3 heals on about 30% of qualifying
            // kills and chance 1 or more always passes.
            if (Random.Range(0f, 1f) > chance)
            {
                return;
            }
            var allChars = GameObjectSingleton<SurvivorManager>.Instance.AliveSurvivorsInTeam;
            charCache.Clear();
            // Distances are measured from this component's own transform.
            var killPosition = transform.position;
            foreach (var character in allChars)
            {
                // Comparing squared distances avoids a square root; radius 3 admits teammates up
                // to 9 squared units away.
                if ((character.Position - killPosition).sqrMagnitude > radius * radius)
                {
                    continue;
                }
                charCache.Add(character);
            }
            var inRangeCount = charCache.Count;
            if (inRangeCount > 0)
            {
                // The integer Random.Range excludes its upper bound, so the index is always inside
                // the list.
                charCache[Random.Range(0, inRangeCount)].Character.Stats.Heal(LifeAmount);
            }
        }
    }
}
