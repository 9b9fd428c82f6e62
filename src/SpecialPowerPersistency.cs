/// <summary>
/// Gives GenericSlotPersistency its two save keys and binds slotManager to the
/// SpecialPowerSlotManager singleton.
/// </summary>
public class SpecialPowerPersistency : GenericSlotPersistency<PowerSlot, SpecialPowerDefinition> {
    protected override string inventorySaveKey => "powerInventory";
    protected override string slotsSaveKey => "powerSlots";

    protected override void ResolveSlotManager() {
        slotManager = SpecialPowerSlotManager.Instance;
    }
}
