using System.Linq;
using UnityEngine;

namespace Start
{
    public static partial class Scenes
    {
        // A project asset: the one of its type and name that exists, else a new one made by build.
        // Scenes do not rebuild assets, so every asset a save names is found in every scene.
        public static T ProjectAsset<T>(string name, System.Action<T> build = null) where T : ScriptableObject
        {
            var existing = Object.FindObjectsOfType<T>().FirstOrDefault(a => a.name == name);
            if (existing != null)
            {
                return existing;
            }
            var asset = ScriptableObject.CreateInstance<T>();
            asset.name = name;
            build?.Invoke(asset);
            return asset;
        }

        // The save, one asset for every scene: the version stamp and the permanent progress
        // (specializations, encyclopedia, skins), then the run with its weapons, day history and
        // rating stats, whose keys a new run clears.
        public static SaveGameManager SaveGame()
        {
            return ProjectAsset<SaveGameManager>("Save Game Manager", saves =>
            {
                var specializations = Specializations();
                var weaponInventory = WeaponInventory();
                var weapons = WeaponSave();
                var run = ProjectAsset<RunPersistencyManager>("Run Persistency");
                var dayTracking = ProjectAsset<DayTrackingPersistency>("Day Tracking")
                    .Set("itemLookup", BaseItems())
                    .Set("powerLookup", SpecialPowers())
                    .Set("persistencyManager", run)
                    .Set("weaponInventory", weaponInventory)
                    .Set("weaponPersistency", weapons);
                run.Set("_skins", ProjectAsset<AvailableCharacterSkins>("Skins", s => s.Set("objects", SquadSkins().Concat(LevelingSkins()).ToArray())))
                    .Set("difficultyList", Difficulties())
                    .Set("runSpecializationList", specializations)
                    .Set("mapPieceManager", ProjectAsset<MapPieceManager>("Map Pieces"))
                    .Set("rocketManager", ProjectAsset<RocketManager>("Rocket"))
                    .Set("subPersisterProviders", new ScriptableObject[] { dayTracking, ProjectAsset<RunRatingStatsPersistency>("Rating Stats"), weapons, RoomSave(), BaseItemSave(), PowerSave() });
                saves.Set("versionCode", 110).Set("subPersisterProviders", new ScriptableObject[]
                {
                    SpecializationProgress(),
                    Encyclopedia(),
                    ProjectAsset<CharacterSkinUnlockPersistency>("Skin Unlocks"),
                    run
                });
            });
        }

        // In the start's log: the saved run the menu offers to continue after a restart.
        static partial void MainMenuSave(GameObject camera, RectTransform canvas)
        {
            RunOnLoaded(() =>
            {
                if (RunPersistency().IsThereRunToContinue())
                {
                    var run = RunStateFactory.Instance;
                    Debug.Log($"Saved run loaded: day {run.CurrentDay}, {run.Characters?.Length ?? 0} survivors, {run.FoodAmount} food, seed {run.Seed}; Continue is offered");
                }
            });
        }

        public static RunPersistencyManager RunPersistency()
        {
            SaveGame();
            return ProjectAsset<RunPersistencyManager>("Run Persistency");
        }

        // The run's base items and powers with their slots.
        private static BaseItemInventoryPersistency BaseItemSave()
        {
            return ProjectAsset<BaseItemInventoryPersistency>("Base Item Save", save => save.Set("equipableInventory", BaseItemInventory())
                .Set("itemTypeList", BaseItems()).Set("baseItemSlotManager", BaseItemSlots()));
        }

        private static SpecialPowerPersistency PowerSave()
        {
            return ProjectAsset<SpecialPowerPersistency>("Special Power Save", save => save.Set("equipableInventory", PowerInventory()).Set("itemTypeList", SpecialPowers()));
        }
    }
}
