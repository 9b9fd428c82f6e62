/*
 * Tracks the power slots in the scene and their unlock state. Slots are cached lazily from
 * SpecialPowerSlotProxy objects, ordered by sibling index. The cache lasts until Clear resets it,
 * after which the next read searches again. Usables whose token is a SpecialPowerDefinition are
 * cached too, but the search repeats while the result is empty.
 */
using System;
using System.Linq;
using UnityEngine;

public class SpecialPowerSlotManager : GameObjectSingleton<SpecialPowerSlotManager>, ISlotManager<PowerSlot, SpecialPowerDefinition> {
    public event Action<PowerSlot> OnSlotUnlocked;

    protected override bool dontDestroyOnLoad => false;
    private Usable[] _specialPowerUsables;
    private PowerSlot[] _slots;

    public PowerSlot[] Slots {
        get {
            if (_slots == null) { resolveSlots(); }

            return _slots;
        }
    }

    public Usable[] SpecialPowerUsables {
        get {
            resolvePowerUsables();
            return _specialPowerUsables;
        }
    }

    /// <summary>
    /// With n = unlocked + 1, the cost is round(n·40·1.05ⁿ/10)·10. For n = 1 that is 42 → 4.2 → 40,
    /// and for n = 2 it is 88.2 → 8.82 → 90.
    /// </summary>
    public int NextSlotCost {
        get {
            int amount = Slots.Count(s => s.IsUnlocked) + 1;
            return Mathf.RoundToInt(amount * 40 * Mathf.Pow(1.05f, amount) / 10) * 10;
        }
    }

    /// <summary>
    /// These read through Slots, which searches the scene again when the cache is empty.
    /// </summary>
    public int NumSlots => Slots.Length;
    public int UnlockedSlotCount => Slots.Count(s => s.IsUnlocked);
    public PowerSlot NextLockedSlot => Slots.FirstOrDefault(s => !s.IsUnlocked);

    private void Awake() {
        resolveSlots();
        resolvePowerUsables();
    }

    private void resolvePowerUsables() {
        if (_specialPowerUsables == null || _specialPowerUsables.Length == 0) {
            // FindObjectsOfTypeAll also returns prefab and asset instances. The scene.IsValid
            // check keeps only objects that belong to a scene.
            _specialPowerUsables = Resources.FindObjectsOfTypeAll<Usable>().Where(u => u.gameObject.scene.IsValid() && u.TokenType is SpecialPowerDefinition).ToArray();
        }
    }

    private void resolveSlots() {
        if (_slots != null) { return; }

        // FindObjectsOfType skips inactive objects, and sibling indices only order proxies that
        // share a parent.
        SpecialPowerSlotProxy[] slotProxies = FindObjectsOfType<SpecialPowerSlotProxy>().OrderBy(s => s.transform.GetSiblingIndex()).ToArray();
        _slots = slotProxies.Select(s => s.Slot).ToArray();
    }

    public void TrimSlots(int newAmount) {
        resolveSlots();
        if (_slots.Length > newAmount) {
            // The trimmed array stays cached, so later reads of Slots see only newAmount slots
            // until Clear runs.
            _slots = _slots.Take(newAmount).ToArray();
        }
    }

    public void Clear() {
        resolveSlots();
        // Every slot is unequipped before the cache is dropped.
        foreach (PowerSlot slot in Slots) {
            slot.Equip(null);
        }

        _slots = null;
    }

    public void UnlockNextSlot() {
        // Unlocks slots in sibling order, and does nothing when every slot is already unlocked.
        PowerSlot lockedSlot = Slots.FirstOrDefault(s => !s.IsUnlocked);
        if (lockedSlot != null) {
            lockedSlot.IsUnlocked = true;
            OnSlotUnlocked?.Invoke(lockedSlot);
        }
    }
}
