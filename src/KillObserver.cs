using System;
using System.Collections.Generic;
using System.Linq;

/// <summary>
/// Keeps track of every living enemy from its spawn to its death, and reports each hit they take
/// and each kill with the dealer of the final blow.
/// </summary>
public class KillObserver : GameObjectSingleton<KillObserver>
{
    private readonly List<IDamagable> registeredDamagables = new List<IDamagable>();

    protected override bool dontDestroyOnLoad => false;

    public event Action<IDamagable, Damage> DamagedDamagable;

    public event Action<IDamagable, IDamageDealer> DestroyedDamagable;

    public IReadOnlyList<IDamagable> RegistereDamagables => registeredDamagables;

    /// <summary>
    /// A fresh array on every call, so callers may keep it while enemies die.
    /// </summary>
    public StupidEnemy[] AllStupidEnemies =>
        registeredDamagables.OfType<StupidEnemy>().Where(e => e != null).ToArray();

    public void Register(IDamagable damagable)
    {
        if (damagable == null || registeredDamagables.Contains(damagable))
            return;
        registeredDamagables.Add(damagable);
        damagable.ReceivedDamage += OnReceivedDamage;
    }

    /// <summary>
    /// Stops tracking the damagable. With breakOut its death is not reported: it leaves the field
    /// without being killed.
    /// </summary>
    public void Unregister(IDamagable damagable, bool breakOut = false)
    {
        if (damagable == null || !registeredDamagables.Remove(damagable))
            return;
        damagable.ReceivedDamage -= OnReceivedDamage;
        if (!breakOut && damagable.IsCompletelyDamaged)
            DestroyedDamagable?.Invoke(damagable, null);
    }

    public void DeregisterAll()
    {
        foreach (var damagable in registeredDamagables)
            damagable.ReceivedDamage -= OnReceivedDamage;
        registeredDamagables.Clear();
    }

    private void OnReceivedDamage(IDamagable damagable, Damage damage)
    {
        DamagedDamagable?.Invoke(damagable, damage);

        if (!damagable.IsCompletelyDamaged)
            return;

        registeredDamagables.Remove(damagable);
        damagable.ReceivedDamage -= OnReceivedDamage;
        DestroyedDamagable?.Invoke(damagable, damage.dealer);
    }
}
