/*
 * Event mission that, from the loading-screen slot of DoAfterLoadingScreen, marks every equipable
 * in the given inventory as upgraded and then reports the event finished. It is activatable while
 * any equipable is not yet upgraded.
 */
using System;
using System.Linq;
using UnityEngine;

public class UpgradeMission : GenericEventMission, ILockableMission
{
    private readonly Inventory inventory;

    private string name;

    private string locaDescription;

    public override string NameKey => name;

    public override string Name => Loca.Get(NameKey);

    public override string Description => Loca.Get(locaDescription);

    public override Sprite Picture { get; }

    public bool Activatable => inventory.EquipablesInInventory.Any((IEquipable t) => !(t as IEquipUpgradable).IsUpgraded);

    public UpgradeMission(Inventory inventory, Sprite picture, string locaName, string locaDesc, string id)
    {
        this.inventory = inventory;
        Picture = picture;
        name = locaName;
        locaDescription = locaDesc;
        MissionId = id;
    }

    public override void StartMission()
    {
        System.Action finished = delegate
        {
            // The inventory is copied to an array and each entry is cast directly to
            // BaseItemDefinition. An entry of another type throws InvalidCastException before
            // MarkEventFinished runs.
            foreach (BaseItemDefinition definition in Array.ConvertAll(inventory.EquipablesInInventory.ToArray(), (IEquipable item) => (BaseItemDefinition)(object)item))
            {
                definition.IsUpgraded = true;
            }
            RAGameManager.FindInstance().MarkEventFinished();
        };
        DoAfterLoadingScreen(delegate
        {
        }, finished);
    }
}
