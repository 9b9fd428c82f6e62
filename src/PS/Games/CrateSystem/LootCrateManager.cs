// The crate system's manager: keeps the player's unopened loot crates and reports each added or removed crate (working replacement).
using System;
using System.Collections.Generic;
using UnityEngine;

namespace PS.Games.CrateSystem
{
    public partial class LootCrateManager : MonoBehaviour
    {
        /// <summary>
        /// Each crate appears here at most once, since AddCrate ignores null and duplicates.
        /// </summary>
        private readonly List<LootCrateInstance> lootCrates = new List<LootCrateInstance>();

        public event Action<LootCrateInstance> CrateAdded;

        public event Action<LootCrateInstance> CrateRemoved;

        public IEnumerable<LootCrateInstance> LootCrates => lootCrates;

        /// <summary>
        /// Searches the scene on every call and returns the first active manager, or null when
        /// there is none.
        /// </summary>
        public static LootCrateManager FindInstance()
        {
            return FindObjectOfType<LootCrateManager>();
        }

        public void AddCrate(LootCrateInstance crate)
        {
            if (crate == null || lootCrates.Contains(crate))
            {
                return;
            }
            lootCrates.Add(crate);
            // The event fires after the crate is in the list, so handlers already see it in
            // LootCrates.
            CrateAdded?.Invoke(crate);
        }

        public void RemoveCrate(LootCrateInstance crate)
        {
            // CrateRemoved fires only when the crate was actually in the list; an unknown crate or
            // null is ignored silently.
            if (lootCrates.Remove(crate))
            {
                CrateRemoved?.Invoke(crate);
            }
        }
    }
}
