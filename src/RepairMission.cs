/*
 * Event mission that runs a 2 s unscaled sunset and sunrise, then repairs every weapon in the
 * given inventory and reports the event finished. It is activatable only while some weapon in that
 * inventory is unrepaired.
 */
using System.Linq;
using DG.Tweening;
using UnityEngine;

public class RepairMission : GenericEventMission, ILockableMission
{
    private readonly Inventory weaponInventory;

    public override string NameKey => "mission/repair_title";

    public override string Name => Loca.Get(NameKey);

    public override string Description => Loca.Get("mission/repair_mission_description");

    public override Sprite Picture { get; }

    public bool Activatable => this.weaponInventory.EquipablesInInventory.OfType<InventoryWeapon>().Any((InventoryWeapon w) => !w.IsRepaired);

    public RepairMission(Inventory inventory, Sprite picture, string id)
    {
        weaponInventory = inventory;
        Picture = picture;
        MissionId = id;
    }

    public override void StartMission()
    {
        BaseOverlayController baseOverlay = GameObjectSingleton<SingletonLookup>.Instance.InstanceOfType<BaseOverlayController>();
        baseOverlay.SunDown(false);
        DOVirtual.DelayedCall(2f, delegate
        {
            baseOverlay.SunUp();
            // Entries that are not InventoryWeapon become null through the as-cast, and the
            // null-conditional call skips them.
            foreach (IEquipable equipable in this.weaponInventory.EquipablesInInventory)
            {
                (equipable as InventoryWeapon)?.Repair(false);
            }
            RAGameManager.FindInstance().MarkEventFinished();
        }, true);
    }
}
