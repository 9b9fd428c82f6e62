/*
 * Picks an enemy to auto-attack and has the fight handler attack it each frame. While the
 * component is enabled, a coroutine rescans every check interval. It skips the search when the
 * character's own target is an enemy or a lootable being opened. Otherwise it searches growing
 * circles, up to weapon range, for the top-priority enemy. Update attacks that enemy unless it is
 * gone, completely damaged or blocked by a lock.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using MEC;
using UnityEngine;
using UnityEngine.Rendering.Universal;

public class AutoFightController : MonoBehaviour
{
    /// <summary>
    /// Shared by all instances as the overlap query's result list, so scans reuse one buffer
    /// instead of allocating.
    /// </summary>
    static readonly List<Collider2D> allocedCollider2Ds = new List<Collider2D>();
    FightHandler fighthHandler; 
    CharacterBehaviour myCharacter;
    [SerializeField]
    private LayerMask targetLayer;

    [SerializeField]
    private float defaultCheckInterval = 0.1f;

    private Transform myTransform;

    private ContactFilter2D contactFilter2D = new ContactFilter2D().NoFilter();

    private CoroutineHandle checkRoutineHandle;

    /// <summary>
    /// Any object added here stops attacking in Update until it is removed; a set lets several
    /// owners hold locks independently.
    /// </summary>
    public HashSet<object> DisableLocks { get; } = new HashSet<object>();

    private void Awake()
    {
        this.fighthHandler = GetComponent<FightHandler>();
        this.myCharacter = GetComponent<CharacterBehaviour>();

        this.myTransform = this.transform;
        this.contactFilter2D.SetLayerMask(this.targetLayer);
        this.contactFilter2D.useTriggers = false;
    }

    private void OnEnable()
    {
        this.checkRoutineHandle = Timing.RunCoroutine(this.checkRoutine());
    }

    private void OnDisable()
    {
        Timing.KillCoroutines(this.checkRoutineHandle);
    }


    public IEnemy CurrentlyFacedEnemy { get; private set; }

    private IEnumerator<float> checkRoutine()
    {
        while (true)
        {
            yield return Timing.WaitForSeconds(defaultCheckInterval);
            findNewTarget();
        }
    }

    private void findNewTarget()
    {

        // Cleared first so that any early return below leaves no enemy to attack.
        CurrentlyFacedEnemy = null;

        ProgressLootable progressLootable = this.myCharacter.CurrentTarget as ProgressLootable;
        // While a lootable target is being opened, the search is skipped and the enemy stays null.
        if (!(progressLootable != null && progressLootable.IsOpeningRightNow))
        {
            if (this.myCharacter.CurrentTarget is IEnemy)
            {
                return;
            }

            WeaponInstance weaponItemSlot = this.myCharacter.Character.Stats.WeaponItemSlot;
            if (weaponItemSlot != null)
            {
                this.CurrentlyFacedEnemy = this.findMostImportantEnemy(weaponItemSlot.Range);
            }
        }
    }


    // Update is called once per frame
    void Update()
    {
        if (this.CurrentlyFacedEnemy == null || this.CurrentlyFacedEnemy.Equals(null) ||
            this.CurrentlyFacedEnemy.IsCompletelyDamaged)
        {
            return;
        }

        if (DisableLocks.Any()) return;

        this.fighthHandler.IsSecondary = true;
        this.fighthHandler.Handle(this.CurrentlyFacedEnemy);
        this.fighthHandler.IsSecondary = false;
    }

    private IEnemy findMostImportantEnemy(float weaponRange)
    {
        Vector3 myPosition = this.myTransform.position;
        // Starts with a small radius so nearby enemies are found first; with a weapon range below
        // 2, only a single circle of that range is tried.
        float range = Mathf.Min(2f, weaponRange);
        IEnemy foundEnemy = null;
        float previousRange;

        do
        {
            int atCircle =
                Physics2D.OverlapCircle(myPosition, range, this.contactFilter2D, AutoFightController.allocedCollider2Ds);

            float priority = -1;
            for (int i = 0; i < atCircle; i++)
            {
                if (AutoFightController.allocedCollider2Ds[i].TryGetComponent(out IEnemy enemy))
                {
                    var enemyPriority = fighthHandler.GetPriority(enemy);

                    // An enemy is picked only if its priority is not 0 and beats both -1 and the
                    // best so far; ties keep the earlier collider.
                    if (enemyPriority > priority && enemyPriority != 0)
                    {
                        foundEnemy = enemy;
                        priority = enemyPriority;
                    }
                }
            }


            // A hit in a smaller circle wins even if a larger circle holds an enemy with higher
            // priority.
            if (foundEnemy != null)
            {
                return foundEnemy;
            }

            // The doubled radius is capped at weaponRange, so the last ring covers the full
            // range. With range 5: radii 2, 4 and 5 are tried.
            previousRange = range;
            range = Mathf.Min(range * 2f, weaponRange);
        } while (range > previousRange);

        return null;
    }
}
