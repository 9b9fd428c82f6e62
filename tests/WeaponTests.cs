/*
 * Checks the base's weapon inventory: found weapons are repaired with parts, equipped from a
 * survivor's portrait, sold, saved with the run and rolled from the mission's seed. LoadBase loads
 * the Game scene and waits for both survivor portraits. OpenInventory clicks a portrait and checks
 * that its panel has opened. Type and Mod find weapon types and mod factories by asset name, so
 * tests can build weapons with chosen mods. This Hover runs the loop for 0.6 seconds after the
 * event, so callers can read the bubble at once.
 */
using System.Linq;
using TMPro;
using UnityEngine;
using Start;
using Xunit;

namespace Game.Tests
{
    public class WeaponTests : EngineTest
    {
        [Fact]
        public void AFoundWeaponIsRepairedAndEquippedFromTheSurvivorsPortraitAndItsBubbleShowsItsStats()
        {
            var inventory = LoadBase();
            var survivor = SurvivorManager.Instance.AliveSurvivorsInTeam[0];
            // Each survivor starts with one weapon assigned, here called the pistol.
            var pistol = inventory.EquipablesInInventory.Cast<InventoryWeapon>().Single(w => w.CharacterAssignedTo == survivor);
            // A level 2 shotgun, which the bubble shows as LVL 3.
            var found = new InventoryWeapon(Type("Shotgun"), 2, 0);
            inventory.AddToInventory(found);
            // The parts balance is set to exactly the repair cost, so the repair must use all of
            // it.
            GameBalance.Instance.PartsBalance.AddAmount(found.RepairCost - GameBalance.Instance.PartsBalance.Amount);

            var panel = OpenInventory(0);
            // Cell 0 is always the empty cell with no weapon.
            Assert.Equal(new[] { null, found }, panel.SpawnedItems.Cast<InventoryWeaponRepresentation>().Select(c => c.Weapon));
            var cell = panel.SpawnedItems[1];
            Assert.True(Shown(cell, "newObject"));
            // The first click on a broken weapon repairs it and does not equip it.
            Scenes.Click(cell.MyButton);
            EngineLoop.Run(0.5f);
            Assert.True(found.IsRepaired);
            Assert.Equal(0f, GameBalance.Instance.PartsBalance.Amount);

            cell = panel.SpawnedItems[1];
            // A second click on the repaired weapon equips it and closes the panel.
            Scenes.Click(cell.MyButton);
            EngineLoop.Run(0.5f);
            Assert.False(panel.IsExpanded);
            Assert.Same(found.InspectionInstance, survivor.Character.Stats.WeaponItemSlot);
            Assert.False(pistol.IsEquipped);
            var portrait = (CharacterPortrait)Find<CharacterPanel>().SpawnedItems[0];
            Assert.Same(found, portrait.EquippedWeapon);

            Hover(portrait);
            var bubble = Find<CharacterInfoBubble>();
            Assert.True(bubble.IsExpanded);
            var display = bubble.GetComponent<PopupWeaponDisplay>();
            Assert.Equal("SHOTGUN", Text(display, "weaponNameField"));
            Assert.Equal("LVL 3", Text(display, "weaponLevelField"));
            Assert.Equal("4", bubble.GetComponentInChildren<RangeStatBar>().GetComponentInChildren<TextMeshProUGUI>().text);
            // The shotgun has no blast, so its explosion radius bar is hidden.
            Assert.False(bubble.GetComponentInChildren<ExplosionRadiusStatBar>(true).gameObject.activeSelf);
            Assert.Empty(EngineLoop.Errors);
        }

        [Fact]
        public void AfterAWonWaveThePortraitsOpenTheWeaponInventoryAgain()
        {
            LoadBase();
            Scenes.ClickStartWave();
            EngineLoop.RunUntil(() => RAGameManager.FindInstance().WaveInfo.IsWaveRunning, 30f);
            WaveTests.ReturnByTruck();
            // OpenInventory itself checks that the panel opens after the wave.
            OpenInventory(0);
        }

        [Fact]
        public void RepairingTakesItsPartsAndIsRefusedWithoutThem()
        {
            var inventory = LoadBase();
            var found = new InventoryWeapon(Type("Shotgun"), 0, 0);
            inventory.AddToInventory(found);
            // The parts balance is set to one below the repair cost.
            GameBalance.Instance.PartsBalance.AddAmount(found.RepairCost - 1f - GameBalance.Instance.PartsBalance.Amount);
            var panel = OpenInventory(0);

            // The repair is refused: the panel stays open, no parts are spent and the survivor
            // keeps the pistol.
            Scenes.Click(panel.SpawnedItems[1].MyButton);
            EngineLoop.Run(0.5f);
            Assert.False(found.IsRepaired);
            Assert.True(panel.IsExpanded);
            Assert.Equal(found.RepairCost - 1f, GameBalance.Instance.PartsBalance.Amount);
            Assert.Equal(Type("Pistol"), SurvivorManager.Instance.AliveSurvivorsInTeam[0].Character.Stats.WeaponItemSlot.WeaponType);
        }

        [Fact]
        public void TheSellButtonSellsTheHighlightedWeaponAndSellBrokenOnlyTheBrokenOnes()
        {
            var inventory = LoadBase();
            var broken = new InventoryWeapon(Type("Shotgun"), 0, 0);
            var repaired = new InventoryWeapon(Type("Rocket Launcher"), 0, 0);
            repaired.Repair(false);
            inventory.AddToInventory(broken);
            inventory.AddToInventory(repaired);
            var parts = GameBalance.Instance.PartsBalance.Amount;
            var panel = OpenInventory(0);
            // The first of the sell buttons sells the highlighted weapon, and the second sells
            // every broken one.
            var sell = ((UnityEngine.UI.Button[])Fields.Get(panel, "sellAllButtons"))[0];
            var sellBroken = ((UnityEngine.UI.Button[])Fields.Get(panel, "sellAllButtons"))[1];

            // The repaired launcher is highlighted, so the sell button takes it and leaves the
            // broken shotgun.
            Hover(panel.SpawnedItems.First(c => ((InventoryWeaponRepresentation)c).Weapon == repaired));
            Scenes.Click(sell);
            EngineLoop.Run(0.5f);
            Assert.DoesNotContain(repaired, inventory.EquipablesInInventory);
            Assert.Equal(parts + 3 * 4 + 10 / 2, GameBalance.Instance.PartsBalance.Amount);
            // Two cells remain after the sale.
            Assert.Equal(2, panel.SpawnedItems.Count);

            Scenes.Click(sellBroken);
            EngineLoop.Run(0.5f);
            Assert.DoesNotContain(broken, inventory.EquipablesInInventory);
            Assert.Equal(parts + 17 + 2 * 4, GameBalance.Instance.PartsBalance.Amount);
            // Once both sales are done, only the survivors' two equipped weapons are left.
            Assert.Equal(2, inventory.EquipablesInInventory.Count(w => w.IsEquipped));
            // The first remaining weapon is one the survivors carry, and CanWeaponBeSold refuses
            // it.
            Assert.False(Find<WeaponScrapper>().CanWeaponBeSold(inventory.EquipablesInInventory.Cast<InventoryWeapon>().First()));
        }

        [Fact]
        public void TheSavedRunKeepsTheWeaponsWithTheirModsAndTheirSurvivors()
        {
            var inventory = LoadBase();
            var found = new InventoryWeapon(Type("Rocket Launcher"), 4, 0);
            found.Repair(false);
            inventory.AddToInventory(found);
            var survivor = SurvivorManager.Instance.AliveSurvivorsInTeam[1];
            // The inventory is opened from survivor 1's portrait, so the launcher is assigned to
            // that survivor.
            Scenes.Click(OpenInventory(1).SpawnedItems[1].MyButton);
            EngineLoop.Run(0.5f);
            Assert.Same(survivor, found.CharacterAssignedTo);
            var mods = found.BuildInformation.ModSpecifications.Select(m => (m.ModFactory, m.ModInputs[0].value)).ToArray();
            Assert.Equal(2, mods.Length);
            // Starting the wave saves the run, and the following second lets the save finish.
            Scenes.ClickStartWave();
            EngineLoop.Run(1f);

            // The scene is loaded again, so every object is rebuilt from the save.
            Load("Game");
            EngineLoop.Run(1f);
            var loaded = Scenes.WeaponInventory().EquipablesInInventory.Cast<InventoryWeapon>().ToList();
            // The two starting weapons plus the launcher.
            Assert.Equal(3, loaded.Count);
            var rocket = loaded.Single(w => w.BuildInformation.WeaponType == Type("Rocket Launcher"));
            Assert.Equal(4, rocket.BuildInformation.Level);
            Assert.Equal(mods, rocket.BuildInformation.ModSpecifications.Select(m => (m.ModFactory, m.ModInputs[0].value)));
            // The survivor is matched by GUID, because loading creates new survivor objects.
            Assert.Same(rocket.InspectionInstance, SurvivorManager.Instance.AliveSurvivorsInTeam.Single(s => s.Character.GUID == survivor.Character.GUID).Character.Stats.WeaponItemSlot);
            Assert.Empty(EngineLoop.Errors);
        }

        [Fact]
        public void ShotgunPelletsAndRocketBlastsGrowWithTheWeaponsBuffsAsTheirStatBarsShow()
        {
            LoadBase();
            var survivor = SurvivorManager.Instance.AliveSurvivorsInTeam[0];
            var shotgun = new InventoryWeapon(Type("Shotgun"), 0, 0);
            shotgun.BuildInformation.ModSpecifications = new[] { Mod("Pellets", 2f) };
            shotgun.Assign(survivor);
            var shell = Object.Instantiate(Type("Shotgun").WeaponInformation.BulletPrefab).GetComponent<ShotgunBullet>();
            shell.SetWeaponBuffs(shotgun.InspectionInstance.BuffAccounting);
            // The shell is fired with no colliders to ignore.
            shell.ShootBullet(new Collider2D[0], Vector3.right, 10f, new Damage { damage = 5f }, 4f);
            EngineLoop.Run(0.1f);
            // With a Pellets mod of 2 the scene holds seven bullets, the same count the pellet
            // stat bar reports.
            Assert.Equal(7, Object.FindObjectsOfType<Bullet>().Length);
            Assert.Equal(7f, Find<PelletCountStatBar>().GetValue(shotgun.InspectionInstance));

            var launcher = new InventoryWeapon(Type("Rocket Launcher"), 0, 0);
            launcher.BuildInformation.ModSpecifications = new[] { Mod("Blast Radius", 0.5f) };
            launcher.Assign(survivor);
            // The Blast Radius mod of 0.5 makes the bar show a radius of 3.
            Assert.Equal(3f, Find<ExplosionRadiusStatBar>().GetValue(launcher.InspectionInstance));
            var crate = new GameObject("Crate", typeof(CircleCollider2D), typeof(DestroyableObject));
            // The crate sits 2.6 units to the right, off the rocket's upward path and inside the
            // radius of 3.
            crate.transform.position = new Vector3(2.6f, 0f, 0f);
            var rocket = Object.Instantiate(Type("Rocket Launcher").WeaponInformation.BulletPrefab).GetComponent<Rocket>();
            rocket.SetWeaponBuffs(launcher.InspectionInstance.BuffAccounting);
            rocket.ShootBullet(new Collider2D[0], Vector3.up, 10f, new Damage { damage = 30f }, 0.1f);
            EngineLoop.Run(0.5f);
            // Only the blast can reach the crate, so its destruction shows that the buffed radius
            // applies.
            Assert.True(crate.GetComponent<DestroyableObject>().IsCompletelyDamaged);
        }

        [Fact]
        public void WeaponsFoundOnAMissionAreRolledFromItsMapSeed()
        {
            Load("Game");
            Scenes.ClickStartWave();
            var mission = (IMapMission)RAGameManager.FindInstance().MissionManager.SelectedMission;
            var rolls = RunStateFactory.Instance.RandomWeaponGenerator.GetRandomForRarity(Scenes.WeaponRarity("Rare"));
            // The generator for the Rare rarity gives the same first number as a Random seeded
            // with the selected mission's map seed.
            Assert.Equal(new RandomNumberGeneration.Random(mission.MapSettings.seed).NextDouble(), rolls.NextDouble());
        }

        internal static Inventory LoadBase()
        {
            // One second lets the base spawn both survivor portraits.
            Load("Game");
            EngineLoop.Run(1f);
            Assert.Equal(2, Find<CharacterPanel>().SpawnedItems.Count);
            return Scenes.WeaponInventory();
        }

        internal static WeaponTypeSpecification Type(string name)
        {
            return Scenes.WeaponTypes().Objects<WeaponTypeSpecification>().Single(t => t.name == name);
        }

        internal static WeaponModSpec Mod(string name, float value)
        {
            // The mod factory is found by name in the weapon save's mod list.
            var factory = ((WeaponModList)Fields.Get(Scenes.WeaponSave(), "weaponModList")).Objects<AbstractWeaponModFactory>().Single(m => m.name == name);
            // The single input takes its name from the factory's first parameter.
            return new WeaponModSpec { ModFactory = factory, ModInputs = new[] { new WeaponModInput { name = factory.ModParameters[0].name, value = value } } };
        }

        // The survivor's portrait is clicked in the base: its weapon inventory opens.
        internal static WeaponInventoryPanel OpenInventory(int survivor)
        {
            Scenes.Click(Find<CharacterPanel>().SpawnedItems[survivor].MyButton);
            EngineLoop.Run(0.5f);
            // OpenInventory fails at once if the panel did not open.
            var panel = Find<WeaponInventoryPanel>();
            Assert.True(panel.IsExpanded);
            return panel;
        }

        internal static void Hover(AbstractSelectableIcon icon)
        {
            UnityEngine.EventSystems.ExecuteEvents.Execute(icon.MyButton.gameObject, new UnityEngine.EventSystems.PointerEventData(UnityEngine.EventSystems.EventSystem.current), UnityEngine.EventSystems.ExecuteEvents.pointerEnterHandler);
            // 0.6 seconds let the bubble open before the caller reads it.
            EngineLoop.Run(0.6f);
        }

        internal static string Text(Object target, string field)
        {
            // Reads the TextMeshProUGUI field by name and returns its text.
            return ((TextMeshProUGUI)Fields.Get(target, field)).text;
        }

        private static bool Shown(Object target, string field)
        {
            // True when the named GameObject field is active.
            return ((GameObject)Fields.Get(target, field)).activeSelf;
        }
    }
}
