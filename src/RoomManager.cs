/*
 * Builds rooms into room slots, one tier per unlocked slot, with the next tier equal to the
 * unlocked slot count minus one. A room is built directly, picked at random by BuilRandomNextRoom,
 * or chosen by the player from a card panel in StartRoomSelection. Each of these paths adds the
 * room to the inventory, equips it in the last unlocked slot and unlocks the next slot, which
 * raises the tier by one. GetCost reads tiered economy costs with both indices clamped into range.
 */
using System;
using System.Linq;
using RandomNumberGeneration;
using UnityEngine;

public class RoomManager : MonoBehaviour
{
    [SerializeField] private RoomSlotManager slotManager;
    [SerializeField] private Inventory inventory;
    [SerializeField] private RoomList roomLookup;

    [SerializeField] private RocketManager rocketManager;

    [SerializeField] private TieredCostGroup[] tieredCosts;

    [Serializable]
    public struct TieredCostGroup
    {
        public GameBalance.GameEconomyAmount[] Costs;
    }

    /// <summary>
    /// No guarantee to be deterministic unless a seed is passed in
    /// </summary>
    /// <param name="seed">Optional, anything but 0</param>
    /// <param name="blacklistedRooms">Optional, rooms already owned</param>
    public void BuilRandomNextRoom(int seed = 0, RoomDefinition[] blacklistedRooms = null)
    {
        // With three unlocked slots the candidates come from tier 2.
        int currentTier = slotManager.UnlockedSlotCount - 1;

        RoomDefinition[] roomsToPick =
            roomLookup.Objects<RoomDefinition>()
                      .Except(blacklistedRooms ?? new RoomDefinition[0])
                      .Where(t => t.Tier == currentTier)
                      .ToArray();

        RandomNumberGeneration.Random r = new RandomNumberGeneration.Random(seed);
        BuildRoom(roomsToPick[r.Next(0, roomsToPick.Length)]);
    }

    public int NextRoomTier
    {
        get { return slotManager.UnlockedSlotCount - 1; }
    }

    private void Start()
    {
        rocketManager.IsActivated = false;
    }

    public GameBalance.GameEconomyAmount GetCost(int tier, int index)
    {
        // Out-of-range tiers snap to the nearest group; with three groups, tier 5 reads group 2
        // and tier -1 reads group 0.
        tier = Mathf.Clamp(tier, 0, tieredCosts.Length - 1);

        TieredCostGroup group = tieredCosts[tier];

        index = Mathf.Clamp(index, 0, group.Costs.Length - 1);

        return group.Costs[index];
    }

    public void BuildRoom(RoomDefinition room)
    {
        // The room goes into the last unlocked slot in Slots order.
        RoomSlot slot = slotManager.Slots.Where(t => t.IsUnlocked).Last();
        if (slot == null)
            return;

        inventory.AddToInventory(room, false);
        slot.Equip(room);

        // Unlocking after equipping moves the next build to the new slot and raises NextRoomTier
        // by one.
        slotManager.UnlockNextSlot();
    }

    public void StartRoomSelection(Action successCallback = null)
    {
        // The slot is captured now and used when the player confirms, even if the selection stays
        // open for a while.
        RoomSlot nextAvailableSlot = slotManager.Slots.Where(t => t.IsUnlocked).Last();
        if (nextAvailableSlot == null)
            return;

        int tier = NextRoomTier;

        // Seeded from the run seed plus the tier, so reopening the selection in the same run and
        // tier shows the cards in the same order.
        RandomNumberGeneration.Random random = new RandomNumberGeneration.Random(RunStateFactory.Instance.RandomGeneratorForRun.Seed + tier);

        RoomDefinition[] moddableStuff = roomLookup.Objects<RoomDefinition>()
                                                  .Where(t => t.Tier == tier)
                                                  .OrderBy(t => random.NextDouble())
                                                  .ToArray();
        int cost = 0;

        GameObjectSingleton<SingletonLookup>.Instance.InstanceOfType<WorkshopRoomCardsPanel>().ShowRoomSelection(moddableStuff, room =>
                                                                                                                                {
                                                                                                                                    ConfirmModSelection(room, nextAvailableSlot, cost);
                                                                                                                                    successCallback?.Invoke();
                                                                                                                                });
    }

    /// <summary>
    /// Repeats BuildRoom's steps but targets the slot captured when the selection opened.
    /// </summary>
    private void ConfirmModSelection(RoomDefinition room, RoomSlot slot, int cost)
    {
        inventory.AddToInventory(room, false);
        slot.Equip(room);

        slotManager.UnlockNextSlot();
    }
}
