/*
 * Saves and restores the weapon inventory under one ES3 key. On save, each InventoryWeapon becomes
 * a record holding the weapon type and mod factory GUIDs, the owner's character ID, and the repair
 * state, level and tier. On load, the inventory is cleared and each weapon is rebuilt by resolving
 * those GUIDs against the weapon type and mod lists. Reassigning a weapon to its owner's behaviour
 * is deferred until SurvivorManager raises FinishedSpawning. Clear wipes both the inventory and
 * the stored key.
 */
using System;
using System.Linq;
using UnityEngine;

public class WeaponInventoryPersistency : ScriptableObject, ISubPersistencyModule
{
    /// <summary>
    /// Save, Load and Clear all share this key.
    /// </summary>
    private const string weaponInventorySaveKey = "weaponInventory";
    [SerializeField] private Inventory weaponInventory;
    [SerializeField] private WeaponTypeList weaponTypeList;
    [SerializeField] private WeaponModList weaponModList;

    private RunPersistencyManager _runPersistencyManager;

    public void Save(ES3File es3)
    {
        // Equipables that are not InventoryWeapon become null in the cast and are filtered out.
        InventoryWeaponSerialization[] serializableWeaponInventory = weaponInventory
            .EquipablesInInventory.Select(i => i as InventoryWeapon)
            .Where(i => i != null).Select(ConvertInventoryWeaponToSerialization).ToArray();

        es3.Save(weaponInventorySaveKey, serializableWeaponInventory);
    }

    public static InventoryWeaponSerialization ConvertInventoryWeaponToSerialization(InventoryWeapon i)
    {
        InventoryWeaponSerialization weaponToSave = new InventoryWeaponSerialization();

        weaponToSave.weaponId = i.BuildInformation.WeaponType.GUID;
        weaponToSave.characterId = i.CharacterID;
        weaponToSave.isRepaired = i.IsRepaired;
        // Mods without a factory are skipped. If the build has no mod list, modSpecs stays null.
        weaponToSave.modSpecs = i.BuildInformation.ModSpecifications?.Where(m => m.ModFactory != null).Select(m =>
            new InventoryWeaponModSpec
            {
                modFactoryId = m.ModFactory.GUID,
                modInputs = m.ModInputs,
                isBonusMod = m.IsBonusMod
            }).ToArray();
        // The level is read from the inspection instance, not from the build information.
        weaponToSave.weaponLevel = i.InspectionInstance.Level;
        weaponToSave.tier = i.BuildInformation.Tier;
        return weaponToSave;
    }


    public void Load(ES3File es3, float loadedVersion, float currentVersion)
    {
        // The inventory is cleared before the key check, so a save without the key loads as an
        // empty inventory.
        weaponInventory.Clear();
        if (!es3.KeyExists(weaponInventorySaveKey)) return;

        // ToArray converts every record and registers every spawn callback before any weapon is
        // added to the inventory.
        foreach (var item in es3.Load<InventoryWeaponSerialization[]>(weaponInventorySaveKey)
                     .Select(i =>
                     {
                         // The owning character is looked up by GUID among the run's characters,
                         // and a null ID means the weapon has no owner.
                         Character character = i.characterId != null
                             ? RunStateFactory.Instance.Characters.FirstOrDefault(c => c.GUID == i.characterId)
                             : null;
                         var newInvWeapon = convertSerializedWeaponToInventoryWeapon(i);

                         SurvivorManager sManager = GameObjectSingleton<SurvivorManager>.Instance;
                         // The delegate is declared as null first so the lambda can refer to
                         // itself and unsubscribe after its first call.
                         Action<System.Collections.Generic.IEnumerable<CharacterBehaviour>> SpawningCallback = null;
                         SpawningCallback = (l) =>
                         {
                             // The behaviour is looked up when spawning finishes, not at load
                             // time, so the spawned survivors exist by then.
                             var behaviour =
                                 GameObjectSingleton<SurvivorManager>.Instance.BehaviourForCharacter(character);

                             if (behaviour != null)
                                 newInvWeapon.Assign(behaviour);

                             sManager.FinishedSpawning -= SpawningCallback;
                         };

                         sManager.FinishedSpawning += SpawningCallback;
                         return newInvWeapon;
                     }
                     ).ToArray())
            weaponInventory.AddToInventory(item, false);
    }

    public InventoryWeapon convertSerializedWeaponToInventoryWeapon(InventoryWeaponSerialization i)
    {
        var weaponTypeSpec =
            weaponTypeList.Objects<WeaponTypeSpecification>().ObjectWithGuid(i.weaponId);
        // Mod factories are resolved by GUID first. Entries that do not resolve are dropped by the
        // null filter that follows.
        var modSpecs = i.modSpecs?.Select(m => new WeaponModSpec
        {
            ModFactory = weaponModList.Objects<AbstractWeaponModFactory>().ObjectWithGuid(m.modFactoryId),
            ModInputs = m.modInputs,
            IsBonusMod = m.isBonusMod
        }).Where(m => m.ModFactory != null).ToArray();
        var buildInfo = new WeaponBuildInformation()
        {
            WeaponType = weaponTypeSpec, ModSpecifications = modSpecs, Level = i.weaponLevel,
            IsRepaired = i.isRepaired, Tier = i.tier
        };
        var instance = new InventoryWeapon(buildInfo);
        // The owner ID is kept on the weapon so it can be written back on the next save.
        instance.CharacterID = i.characterId;
        return instance;
    }


    public void Clear(ES3File es3)
    {
        weaponInventory.Clear();
        es3.DeleteKey(weaponInventorySaveKey);
    }
}
