/*
 * Stores buff values per numeric type, each keyed by the object that provided it, and keeps a
 * cached sum and product so reads do no iteration. A provider adding the same type again
 * overwrites its earlier value rather than stacking. Types are created lazily by buffForType, so
 * reading an unknown type returns sum 0 and product 1 and also registers it, after which HasBuff
 * is true. BuffAdded and BuffRemoved report the type together with the value added or the value
 * that was removed.
 */
using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using UnityEngine;

public class BuffAccounting : IBuffAccounting
{
    /// <summary>
    /// Buff numbers by name, as ints for AddBuff and the readers.
    /// </summary>
    public static class BuffType
    {
        public const int HealDroneSpeed = (int) global::BuffType.HealDroneSpeed;
        public const int DroneHealAmount = (int) global::BuffType.DroneHealAmount;
        public const int AllDamage = (int) global::BuffType.DamageFactorSum;
    }

    private class Buff
    {
        /// <summary>
        /// Keyed by the provider object, so each provider holds at most one value per type.
        /// </summary>
        public readonly Dictionary<object, float> ProviderDictionary = new Dictionary<object, float>();
        public float CachedSum = 0;
        public float CachedProduct = 1;

        public void AddBuff(object buffProvider, float value)
        {
            if (!ProviderDictionary.ContainsKey(buffProvider))
                ProviderDictionary.Add(buffProvider, value);
            else
                ProviderDictionary[buffProvider] = value;

            // Both caches are rebuilt from all providers on every change; for values 0.2 and 0.5
            // the sum becomes 0.7 and the product 0.1.
            UpdateCaches();
        }

        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        private void UpdateSum()
        {
            Dictionary<object, float>.ValueCollection valueCollection = ProviderDictionary.Values;

            // With no providers the sum is 0; the product loop yields 1 for the same empty case
            // without a special branch.
            if (valueCollection.Count == 0)
            {
                CachedSum = 0;
                return;
            }

            float sum = 0;

            foreach (float buffValue in valueCollection) //using a forwards loop since none of it matters, foreach is fastest
            {
                sum += buffValue;
            }

            CachedSum = sum;
        }

        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        private void UpdateProduct()
        {
            Dictionary<object, float>.ValueCollection valueCollection = ProviderDictionary.Values;

            float product = 1;

            foreach (float buffValue in valueCollection)
            {
                product *= buffValue;
            }

            CachedProduct = product;
        }

        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        private void UpdateCaches()
        {
            UpdateSum();
            UpdateProduct();
        }

        public void RemoveBuff(object buffProvider)
        {
            ProviderDictionary.Remove(buffProvider);
            UpdateCaches();
        }
    }

    private readonly Dictionary<int, Buff> buffs = new Dictionary<int, Buff>();

    public event Action<int, float> BuffAdded;
    public event Action<int, float> BuffRemoved;

    public void AddBuff(object buffProvider, int type, float value)
    {
        Buff buff = buffForType(type);
        buff.AddBuff(buffProvider, value);

        BuffAdded?.Invoke(type, value);
    }

    public void RemoveBuff(object buffProvider, int type)
    {
        Buff buff = buffForType(type);
        // When the provider is absent, oldValue stays 0, so BuffRemoved then reports 0 for a
        // removal that changed nothing.
        buff.ProviderDictionary.TryGetValue(buffProvider, out float oldValue);
        
        buff.RemoveBuff(buffProvider);

        BuffRemoved?.Invoke(type, oldValue);
    }

    public float ReadBuffSum(int type)
    {
        return buffForType(type).CachedSum;
    }

    public float ReadBuffProduct(int type)
    {
        return buffForType(type).CachedProduct;
    }

    /// <summary>
    /// Checks only that the type entry exists, not that any provider remains, so it stays true
    /// after the last provider is removed.
    /// </summary>
    public bool HasBuff(int type)
    {
        return buffs.ContainsKey(type);
    }

    public void ClearAll()
    {
        // Drops every type, so reads start again at sum 0 and product 1; event subscribers are
        // kept.
        buffs.Clear();
    }

    private Buff buffForType(int type)
    {
        Buff buff;
        if (buffs.TryGetValue(type, out buff))
            return buff;

        buff = new Buff();
        buffs.Add(type, buff);

        return buff;
    }
}
