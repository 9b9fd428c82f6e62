/*
 * On each pulse, adds a buff of the configured type and amount to every EntityBuffs target in the
 * area, and removes it from targets that were buffed on the last pulse but have since left. Buffs
 * are keyed by a source object. That source is this component, or, when a combine tag is set, one
 * object shared through a static dictionary by every instance with that tag, so overlapping areas
 * with the same tag count as one source. On disable, the buff is removed from the targets of the
 * last pulse.
 */
using System.Collections.Generic;
using UnityEngine;

public class ApplyBuffWhileActive : PulsingAreaOfEffect<EntityBuffs>
{
    [SerializeField]
    private BuffType buffType;

    [SerializeField]
    private float buffAmount;

    [SerializeField]
    private string combineTag;

    private readonly List<IBuffAccounting> oldTargets = new List<IBuffAccounting>();

    /// <summary>
    /// Static, so every instance with the same tag resolves to the same source object.
    /// </summary>
    private static readonly Dictionary<string, object> combineProxies = new Dictionary<string, object>();

    public float BuffAmount
    {
        get => buffAmount;
        set => buffAmount = value;
    }

    public BuffType BuffType
    {
        get => buffType;
        set => buffType = value;
    }

    protected override void tick()
    {
        var newTargets = targetsInArea();

        // disable buff for all object that are out of the area of effect
        if (!checkCombineProxy(out var proxyObject))
            proxyObject = this;

        foreach (var old in oldTargets)
        {
            bool isOldProxyOfNewTarget = false;

            // A target still inside keeps its buff; the comparison is by BuffAccounting reference,
            // because that is what oldTargets holds.
            foreach (var newT in newTargets)
                if (old == newT.BuffAccounting)
                {
                    isOldProxyOfNewTarget = true;
                    break;
                }

            if (isOldProxyOfNewTarget) continue;

            old.RemoveBuff(proxyObject, (int) BuffType);
        }

        oldTargets.Clear();

        foreach (var newT in newTargets)
        {
            var proxy = newT.BuffAccounting;
            // Re-added on every pulse for every target inside; oldTargets is rebuilt so that the
            // next pulse and onDisableImpl know which targets to clear.
            proxy.AddBuff(proxyObject, (int) BuffType, BuffAmount);
            oldTargets.Add(proxy);
        }
    }

    private bool checkCombineProxy(out object proxy)
    {
        if (string.IsNullOrEmpty(combineTag))
        {
            proxy = null;
            return false;
        }

        // The first instance to use a tag creates its proxy, and later instances with the same tag
        // get that same object.
        if (!combineProxies.TryGetValue(combineTag, out proxy))
        {
            proxy = new object();
            combineProxies.Add(combineTag, proxy);
        }

        return true;
    }

    protected override void onDisableImpl()
    {
        if (!checkCombineProxy(out var proxyObject))
            proxyObject = this;

        foreach (var t in oldTargets)
            t.RemoveBuff(proxyObject, (int) BuffType);
    }
}
