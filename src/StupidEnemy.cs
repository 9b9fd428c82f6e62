using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// A zombie: goes for the most important player unit in sight and hits it. Its stats come from
/// its zombie type and grow by levelStatsMultiplier per level above 1.
/// </summary>
public class StupidEnemy : StupidUnit, IEnemy, IDamageDealer
{
    [SerializeField] private ZombieType typeStats;
    [SerializeField] private int level = 1;
    [SerializeField] private float levelStatsMultiplier = 0.15f;
    [SerializeField] private LayerMask targetLayers;

    private int initialLevel;
    private bool switchedOffAlone;

    private static readonly List<Collider2D> overlapCache = new List<Collider2D>();

    public ZombieType TypeStats => typeStats;

    /// <summary>
    /// Setting the level applies it at once, keeping the share of health the zombie has left.
    /// </summary>
    public int Level
    {
        get => level;
        set
        {
            level = value;
            RefreshStats();
        }
    }

    private float levelFactor => 1f + levelStatsMultiplier * Mathf.Max(0, level - 1);

    public override float MeleeRange => typeStats != null ? typeStats.MeleeRange : 1f;

    protected override float DamagePerAttack =>
        (typeStats != null ? typeStats.Damage : 1f) * levelFactor *
        BuffAccounting.ReadBuffProduct(EffectBuffPriorities.Permanent);

    protected override float MovementSpeed => typeStats != null ? typeStats.MovementSpeed : 1f;

    protected override float AttacksPerSecond => typeStats != null ? typeStats.AttacksPerSecond : 1f;

    public override float Priority => _priority;

    protected override void Awake()
    {
        base.Awake();
        initialLevel = level;
        if (GetComponent<DeathGoreEnemySetup>() == null && GetComponent<DeathGoreEffect>() == null)
            gameObject.AddComponent<DeathGoreEnemySetup>();
        if (!TryGetComponent(out TriggerEnemySpawnEvent _))
            gameObject.AddComponent<TriggerEnemySpawnEvent>();
    }

    /// <summary>
    /// Every spawn, including reuse from the pool, starts at the prefab's level with full health;
    /// spawners raise the level afterwards. The component switched back on alone (as after a jump)
    /// keeps its level and health.
    /// </summary>
    protected override void onEnable()
    {
        if (!switchedOffAlone)
        {
            level = initialLevel;
            MaxHealth = 0;
            RefreshStats();
            CurrentHealth = MaxHealth;
        }
        switchedOffAlone = false;
        CharacterTargetRegistry.Instance.Add(this);
    }

    protected override void onDisable()
    {
        switchedOffAlone = gameObject.activeInHierarchy;
        CharacterTargetRegistry.Instance.Remove(this);
    }

    public void RefreshStats()
    {
        var share = MaxHealth > 0 ? CurrentHealth / MaxHealth : 1f;
        MaxHealth = (typeStats != null ? typeStats.MaxHealth : 1f) * levelFactor;
        if (!IsCompletelyDamaged)
            CurrentHealth = MaxHealth * share;
    }

    /// <summary>
    /// The candidates are the living survivors and every other player unit on the target layers.
    /// </summary>
    protected override void findTargetImpl()
    {
        foreach (var survivor in GameObjectSingleton<SurvivorManager>.Instance.AliveSurvivorsInTeam)
        {
            if (survivor == null || survivor.Equals(null) || !survivor.IsVisible)
                continue;
            cachedUnits.Add(survivor);
        }

        if (targetLayers.value == 0)
            return;

        var filter = new ContactFilter2D();
        filter.SetLayerMask(targetLayers);
        var count = Physics2D.OverlapCircle(Position, TargetUnitSearchRange, filter, overlapCache);
        for (var i = 0; i < count; i++)
        {
            var unit = overlapCache[i].GetComponentInParent<IPlayerUnit>();
            if (unit == null || unit is CharacterBehaviour || cachedUnits.Contains(unit))
                continue;
            cachedUnits.Add(unit);
        }
    }
}
