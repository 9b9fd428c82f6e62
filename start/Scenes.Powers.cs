/*
 * Builds the power setup of the game scene, plus the helpers that create power assets and drive
 * input on the map. GamePowers creates a root with the usable manager, then the basic heal and
 * airstrike on their own energies, then three special power slots and the special usables a slot
 * can run. After that it builds the panels and the map's activatable stations. Usables come from
 * PowerClicker (fires with a map position) or PowerAuto (fires at once). Their effects are
 * attached as listeners on the event that PowerEvent picks, and upgrades switch those effects
 * through PowerUpgrade while the upgrade asset is equipped. UsePowerOnMap and ClickOnMap step the
 * engine loop with simulated pointer and button input.
 */
using System.Linq;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

namespace Start
{
    public static partial class Scenes
    {
        // The powers of the Game scene: the usable manager with its world clicker; the basic heal
        // and airstrike, each on an energy that refills during a wave, armed with their category
        // toggles (a category's usable is chosen in its selector) or fired with their gamepad
        // buttons; three power slots, each with an energy that is full at the start of a wave and
        // refills over time; the special power usables (airstrike, heal, orbital laser) a slot
        // takes; the slots panel, the picker of found powers, their bubble and the slot unlocker;
        // the gamepad's power buttons; and a generator on the map that recharges the first slot.
        static partial void GamePowers(GameObject camera, RectTransform canvas)
        {
            // One tween setting, 0.2 and 0.2, is shared by every selector and panel built here.
            var tween = PanelTween(0.2f, 0.2f);
            // Only the EnemyUnit layer is targeted by the airstrikes, the laser beam, the freeze
            // bomb and the fire trail.
            var enemies = (LayerMask)LayerMask.GetMask("EnemyUnit");

            var root = new GameObject("Powers");
            var manager = root.AddComponent<UsableManager>();
            // The clicker uses the scene's camera passed in, so clicks are turned into world
            // points through that camera.
            root.AddComponent<WorldMouseClicker>().Set("cam", camera.GetComponent<Camera>());
            root.AddComponent<ActivatablesActivator>();
            root.AddComponent<SpecialPowerSelector>();

            var basics = UI("Basic Powers", canvas, new Vector2(300f, 120f));
            basics.gameObject.AddComponent<UsablesToggleGroup>().Set("myToggleGroup", basics.gameObject.AddComponent<ToggleGroup>());
            // allowSwitchOff lets the basic powers' group have no toggle armed at all.
            basics.GetComponent<ToggleGroup>().allowSwitchOff = true;
            // Heal energy holds 10 and a heal costs 10, so one full bar pays for one heal. At one
            // token a second, an empty bar takes 10 seconds to refill; the airstrike's 20-token
            // bar takes 20 seconds.
            var healEnergy = PowerEnergy("Heal Energy", 10, root.transform);
            var heal = HealUsable("Heal", root.transform, healEnergy, 10, "usables/heal");
            var strikeEnergy = PowerEnergy("Airstrike Energy", 20, root.transform);
            var strike = AirstrikeUsable("Airstrike", root.transform, strikeEnergy, 20, "usables/airstrike", 1, enemies);
            manager.Set("healUsable", heal).Set("airstrikeUsable", strike);
            // The heal category also lists the usable MedkitHeal builds on the same heal energy,
            // so its selector offers both.
            PowerCategory(basics, "Heal", heal, healEnergy, tween, MedkitHeal(root.transform, healEnergy));
            PowerCategory(basics, "Airstrike", strike, strikeEnergy, tween);
            // ControllerActivatedUsable is wired to its usable first, and then its ActivateUsable
            // becomes the gamepad button's action.
            PowerButton(heal.gameObject, RewiredButtonKey.UseHeal, heal.gameObject.AddComponent<ControllerActivatedUsable>().Set("usable", heal).ActivateUsable);
            PowerButton(strike.gameObject, RewiredButtonKey.UseAirStrike, strike.gameObject.AddComponent<ControllerActivatedUsable>().Set("usable", strike).ActivateUsable);

            var slots = new GameObject("Power Slots");
            // The three proxies are kept in an array because the selected-power button and the
            // generator both reach them after the loop.
            var proxies = new SpecialPowerSlotProxy[3];
            for (var i = 0; i < proxies.Length; i++)
            {
                // Each slot's energy is created with a maximum of 0, and its owner object also
                // carries the slot proxy, a refiller and the slot's gamepad button.
                var energy = PowerEnergy($"Power Slot {i + 1}", 0, slots.transform, out var owner);
                var proxy = proxies[i] = owner.AddComponent<SpecialPowerSlotProxy>().Set("energyType", energy);
                proxy.gameObject.AddComponent<EnergyRefiller>().Set("refillAmountInPercent", 1f);
                // Adds i to UseSpecialPower1, which relies on the slot keys following each other
                // in the enum, so slot 3 maps to UseSpecialPower1 + 2.
                PowerButton(proxy.gameObject, RewiredButtonKey.UseSpecialPower1 + i, proxy.gameObject.AddComponent<ControllerActivatedSpecialSlot>().Set("slot", proxy).ActivateUsable);
            }
            // This button acts on whichever of the three proxies is current.
            PowerButton(slots, RewiredButtonKey.UseSelectedSpecialPower, slots.AddComponent<ControllerActivatedCurrentSpecialPower>().Set("slots", proxies).ActivateUsable);

            var powers = new GameObject("Special Power Usables").transform;
            // These usables are paid with their power asset as the token, not with an energy. With
            // an empty meta name their description is empty too. The precise airstrike drops 3
            // bombs for 10 tokens, and the heal strike costs 5.
            AirstrikeUsable("Precise Airstrike", powers, Power("airstrike"), 10, "", 3, enemies);
            HealUsable("Heal Strike", powers, Power("heal"), 5, "");
            var laser = PowerClicker("Orbital Laser", powers, Power("orbital_laser"), 15, "");
            // The beam deals lightning damage every 0.5 s within 1.5 units. It starts after 1 s,
            // lasts 8 s, and moves at speed 2 while searching the enemy layer.
            var beam = EngineLoop.NewPrefab("Orbital Laser Beam", typeof(SpriteRenderer), typeof(ApplyDamageWhileActive), typeof(OrbitalLaser));
            beam.GetComponent<ApplyDamageWhileActive>().Set("effectLayerMask", enemies).Set("effectInterval", 0.5f).Set("effectRadius", 1.5f).Set("damageType", DamageType.Lightning);
            beam.GetComponent<OrbitalLaser>().Set("duration", 8f).Set("startDelay", 1f).Set("movementSpeed", 2f).Set("enemySearchLayer", enemies);
            // The spawner gets an empty post-process event, so it has an event even though nothing
            // listens to it.
            var beamSpawner = laser.gameObject.AddComponent<AtPositionSpawner>().Set("prefab", beam).Set("postProcessInstance", new GOUnityEvent());
            ((Vector3UnityEvent)Fields.Get(laser, "eventOnMousePosition")).AddListener(beamSpawner.SpawnAtPosition);
            // PowerKinds returns the group heal so the squad heal below can reuse it instead of
            // building a second one.
            var groupHeal = PowerKinds(powers, heal, enemies);
            // A heal of the whole squad on the heal energy: it fires at once and is never armed, so
            // its toggle stays out of the basic powers' group.
            var squadHeal = PowerAuto("Squad Heal", root.transform, healEnergy, 10);
            // The listener drops the position argument; the group heal is placed on the
            // characters, not at a point.
            PowerEvent(squadHeal).AddListener(_ => groupHeal.SpawnGroupHealOnCharacters());
            PowerCategory(basics, "Squad Heal", squadHeal, healEnergy, tween).AddComponent<IgnoreUsableGrouping>();

            PowerPanels(canvas, tween, PowerInventory());

            var generator = EngineLoop.NewPrefab("Generator", typeof(SpriteRenderer), typeof(BoxCollider2D));
            // Reads the first slot's energy type, so this must run after the slot loop has set
            // each proxy's energy. Working the generator adds 100 of that energy.
            var charger = generator.AddComponent<EnergyCharger>().Set("type", proxies[0].EnergyTypeToUse).Set("amount", 100);
            var onActivate = new UnityEvent();
            onActivate.AddListener(charger.GiveEnergy);
            // The generator costs 10 parts and then cools down for 30 s.
            generator.AddComponent<EventBasedActivatable>()
                .Set("_costToActivate", new GameBalance.GameEconomyAmount { Parts = 10 })
                .Set("cooldownTime", 30f)
                .Set("id", "generator")
                .Set("OnActivate", onActivate)
                .Set("OnEnded", new UnityEvent());
            UI("Cooldown", generator.transform, Vector2.one).gameObject.AddComponent<Image>().gameObject.AddComponent<ActivatableCooldownCircle>();
            // All three stations weigh 1, so each is equally likely to be spawned, at one of the
            // three points below.
            new GameObject("Map Activatables").AddComponent<ActivatableSpawner>()
                .Set("possibleActivatables", new List<ActivatableSpawner.ActivatableWeight>
                {
                    new ActivatableSpawner.ActivatableWeight { activatablePrefab = generator, weight = 1 },
                    new ActivatableSpawner.ActivatableWeight { activatablePrefab = PowerGasTank(), weight = 1 },
                    new ActivatableSpawner.ActivatableWeight { activatablePrefab = PowerMedStation(), weight = 1 }
                })
                .Set("possibleSpawnPositions", new List<Transform>
                {
                    // In the top left tile, which every map has (the smallest are one tile wide
                    // or high), below its house lots and clear of every tile's buildings and points.
                    RunPoint("Generator Spot", null, new Vector3(8.5f, -5.5f, 0f)),
                    RunPoint("Gas Tank Spot", null, new Vector3(1.5f, -5.5f, 0f)),
                    RunPoint("Med Station Spot", null, new Vector3(5.5f, -6.5f, 0f))
                });
            var airdrops = new GameObject("Airdrop Target").AddComponent<AirdropTarget>();
            // Two drop points sit at x = -3 and x = 3, 18 units up, both parented to the target.
            airdrops.Set("SpawnPoints", new[] { RunPoint("Airdrop Spot", airdrops.transform, new Vector3(-3f, 18f, 0f)), RunPoint("Airdrop Spot", airdrops.transform, new Vector3(3f, 18f, 0f)) });
        }

        // The game's power databases: the daily draws from it, the save looks powers up in it.
        public static SpecialPowerList SpecialPowers()
        {
            // Thirteen ids are turned into power assets and cast to ScriptableObject, then
            // LevelingPowers() is appended to fill the list's objects array.
            return ProjectAsset<SpecialPowerList>("Special Powers", l => l.Set("objects", new[] { "airstrike", "heal", "orbital_laser", "nuke", "freeze_bomb", "healing_strike",
                "group_heal", "polymorph", "scan", "airdrop", "supercharge", "fire_trail", "dice" }.Select(id => (ScriptableObject)Power(id)).Concat(LevelingPowers()).ToArray()));
        }

        // The powers the run has found.
        public static Inventory PowerInventory()
        {
            return ProjectAsset<Inventory>("Special Power Inventory");
        }

        // A power asset with its upgrade, each named by its id; its rarity prices it in the shop.
        public static SpecialPowerDefinition Power(string id)
        {
            // The upgrade is its own asset, id plus "_upgraded". It shares the name key with the
            // base power but has its own description key; "nuke" gives "nuke_upgraded" and
            // "powers/nuke_upgraded_description".
            var upgrade = ProjectAsset<SpecialPowerDefinition>(id + "_upgraded").Set("id", id + "_upgraded").Set("_name", "powers/" + id)
                .Set("description", "powers/" + id + "_upgraded_description").Set("_icon", new Sprite());
            return ProjectAsset<SpecialPowerDefinition>(id).Set("id", id).Set("_name", "powers/" + id)
                .Set("description", "powers/" + id + "_description").Set("_icon", new Sprite()).Set("upgrade", upgrade)
                .Set("rarity", ProjectAsset<Rarity>("Power", r => r.Set("rarityName", "power").Set("relativeChance", 1f).Set("basePrice", 40f).Set("threatPrice", 2f).Set("foodPrice", 6f)));
        }

        // What the player does on the map with a power: once the squad is out of the truck, clicks
        // the first power slot and then a point below the truck.
        public static void UsePowerOnMap()
        {
            var game = RAGameManager.FindInstance();
            var truck = Object.FindObjectOfType<SurvivorTruck>();
            // Waits, for at most 30 seconds, until a wave is running and the truck has stopped,
            // then lets half a second pass so the slots panel has its items.
            EngineLoop.RunUntil(() => game.WaveInfo.IsWaveRunning && !truck.IsDriving, 30f);
            EngineLoop.Run(0.5f);
            // The first spawned slot's button is clicked, then a point 3 units below the truck.
            Click(Object.FindObjectOfType<SpecialPowerSlotsPanel>().SpawnedItems[0].MyButton);
            ClickOnMap(truck.transform.position + Vector3.down * 3f);
        }

        // A mouse click on the map: the pointer over the point, the regroup button pressed for a frame.
        public static void ClickOnMap(Vector3 position)
        {
            var player = Rewired.ReInput.players.GetPlayer(0);
            var button = RewiredActionIdHelper.ConvertToId(RewiredButtonKey.UseRegroup);
            // The world point is projected through the main camera, so the pointer lands over it
            // on screen.
            Input.SetMousePosition(UnityEngine.Camera.main.WorldToScreenPoint(position));
            // The button is pressed on the mouse controller, then released after one frame. The
            // second step lets the release be seen before the caller goes on.
            player.SetButton(button, true, Rewired.ReInput.controllers.Mouse);
            EngineLoop.Step(EngineLoop.FrameTime);
            player.SetButton(button, false);
            EngineLoop.Step(EngineLoop.FrameTime);
        }

        // An energy, kept full at the start of each wave and refilled by one token a second.
        private static EnergyType PowerEnergy(string name, int max, Transform parent)
        {
            // Same as the overload below, with the owner object thrown away.
            return PowerEnergy(name, max, parent, out _);
        }

        private static EnergyType PowerEnergy(string name, int max, Transform parent, out GameObject owner)
        {
            // startFull is true, and the resetter on the same object keeps it at the start of each
            // wave.
            var energy = ScriptableObject.CreateInstance<EnergyType>().Set("_maxAmount", max).Set("energyName", name).Set("startFull", true).Set("energyColor", Color.cyan);
            energy.name = name;
            var go = new GameObject(name);
            go.transform.SetParent(parent, false);
            go.AddComponent<EnergyResetter>().Set("energyType", energy);
            // The generator adds 1 token every 1 s, and resetTickingLoopOnUse is on so a use
            // restarts the tick loop.
            go.AddComponent<EnergyGenerator>().Set("energy", energy).Set("amount", 1).Set("tickrate", 1f).Set("resetTickingLoopOnUse", true);
            // The owner is handed back so callers can add more components beside the energy, as
            // the power slots do.
            owner = go;
            return energy;
        }

        private static ClickerUsable PowerClicker(string name, Transform parent, ScriptableObject token, int cost, string metaName)
        {
            var go = new GameObject(name);
            go.transform.SetParent(parent, false);
            // The description key is derived from the meta name: "usables/heal" gives
            // "usables/heal_description", and an empty name gives an empty description. Callers
            // add their effects to the fresh position event afterwards.
            return go.AddComponent<ClickerUsable>()
                .Set("tokenTypeAsset", token)
                .Set("requiredAmountOfTokens", cost)
                .Set("usableMeta", new Usable.UsableMeta { name = metaName, description = metaName == "" ? "" : metaName + "_description", activeSprite = new Sprite() })
                .Set("notEnoughEnergySound", Sound("Not Enough Energy"))
                .Set("eventOnMousePosition", new Vector3UnityEvent());
        }

        // Heals the most injured survivor near the clicked point.
        private static ClickerUsable HealUsable(string name, Transform parent, ScriptableObject token, int cost, string metaName)
        {
            // The clicker is built first, then the healing parts are added onto its object.
            var clicker = PowerClicker(name, parent, token, cost, metaName);
            var particles = EngineLoop.NewPrefab("Heal Particles", typeof(AttachableParticleSystem));
            particles.GetComponent<AttachableParticleSystem>().Set("soundOnAttach", Sound("Heal")).Set("lifetime", 1f);
            // Each heal restores 30 and plays particles that last 1 s with the heal sound.
            var healer = clicker.gameObject.AddComponent<SurvivorHealer>().Set("healParticles", particles.GetComponent<AttachableParticleSystem>()).Set("healAmount", 30);
            // The healer and validator refer to each other, so the healer is created first and
            // gets its validator afterwards. The clicker then checks click positions through the
            // healer.
            healer.Set("validator", clicker.gameObject.AddComponent<SurvivorHealerValidator>().Set("healer", healer));
            clicker.Set("positionValidatorProvider", healer);
            ((Vector3UnityEvent)Fields.Get(clicker, "eventOnMousePosition")).AddListener(healer.HealAtPosition);
            return clicker;
        }

        // A plane flies over the clicked point and drops its bombs there.
        private static ClickerUsable AirstrikeUsable(string name, Transform parent, ScriptableObject token, int cost, string metaName, int bombs, LayerMask targets)
        {
            var clicker = PowerClicker(name, parent, token, cost, metaName);
            // The bomb prefab is named after the usable, so "Airstrike Bomb" and "Precise
            // Airstrike Bomb" are separate prefabs.
            var bomb = EngineLoop.NewPrefab(name + " Bomb", typeof(SpriteRenderer), typeof(Airstrike));
            bomb.GetComponent<Airstrike>().Set("targetLayer", targets).Set("explosionSound", Sound("Explosion"));
            PowerLauncher(clicker, bomb, bombs);
            return clicker;
        }

        // A plane that flies over the point and drops the strikes of the prefab there.
        private static AirstrikeLauncher PowerLauncher(Usable usable, GameObject strike, int bombs)
        {
            // The strike prefab is whatever is passed in; the healing strike uses a heal area
            // here. The launcher fires on the usable's event with the clicked position.
            var launcher = usable.gameObject.AddComponent<AirstrikeLauncher>().Set("airstrikePrefab", strike).Set("plane", PowerPlane(usable.gameObject)).Set("bombCount", bombs);
            PowerEvent(usable).AddListener(launcher.LaunchAirstrike);
            return launcher;
        }

        private static PlaneMover PowerPlane(GameObject owner)
        {
            // Each call adds a fresh PlaneMover with its own plane prefab, so a usable that calls
            // this twice carries two movers.
            return owner.AddComponent<PlaneMover>().Set("planePrefab", EngineLoop.NewPrefab("Plane", typeof(SpriteRenderer))).Set("flyOverSound", Sound("Plane"));
        }

        // What a usable does when used: at the clicked point, or at once for a usable that needs none.
        private static Vector3UnityEvent PowerEvent(Usable usable)
        {
            // AutoUsable keeps its effects on eventOnActivate and clickers on
            // eventOnMousePosition. The cast holds only for usables built by PowerClicker or
            // PowerAuto, which both create a Vector3UnityEvent.
            return (Vector3UnityEvent)Fields.Get(usable, usable is AutoUsable ? "eventOnActivate" : "eventOnMousePosition");
        }

        // A usable that fires as soon as its slot is chosen.
        private static AutoUsable PowerAuto(string name, Transform parent, ScriptableObject token, int cost)
        {
            var go = new GameObject(name);
            go.transform.SetParent(parent, false);
            return go.AddComponent<AutoUsable>()
                .Set("tokenTypeAsset", token)
                .Set("requiredAmountOfTokens", cost)
                .Set("usableMeta", new Usable.UsableMeta { activeSprite = new Sprite() })
                .Set("notEnoughEnergySound", Sound("Not Enough Energy"))
                .Set("eventOnActivate", new Vector3UnityEvent());
        }

        // What a power's upgrade changes on its usable while the upgrade is equipped.
        private static void PowerUpgrade(Usable usable, string id, UnityAction equipped, UnityAction unequipped)
        {
            var on = new UnityEvent();
            on.AddListener(equipped);
            var off = new UnityEvent();
            off.AddListener(unequipped);
            // The equip effect is keyed to the upgrade asset of Power(id). Each call adds its own
            // component, so supercharge's two calls switch two effects on the same upgrade.
            usable.gameObject.AddComponent<GenericEquipEffect>().Set("equipableHolder", Power(id).Upgrade).Set("actionWhenEquipped", on).Set("actionWhenUnequipped", off);
        }

        // A part of a usable or station, off until its upgrade or its use switches it on.
        private static GameObject PowerChild(Component owner, string name)
        {
            var child = new GameObject(name);
            child.transform.SetParent(owner.transform, false);
            // The child starts inactive, and Unity runs no Awake, OnEnable or Update for
            // components on an inactive object. What is attached does nothing until
            // SetActive(true).
            child.SetActive(false);
            return child;
        }

        // The other powers a slot takes, each a usable of its power: the nuke, the freeze bomb, the
        // healing strike, the group heal, the polymorph, the scan, the airdrop, the supercharger and
        // the fire trail; an upgrade changes its usable (or the prefab it spawns) while equipped.
        // The basic heal may have a medikit flown in, heals for food when a daily asks it, and
        // shows a use that cost nothing.
        private static MultiGroupHeal PowerKinds(Transform parent, ClickerUsable heal, LayerMask enemies)
        {
            // The medikit spawner is built first, because the healing strike below drops medikits
            // through its SpawnContainer.
            var medikits = PowerMedikits(heal);

            var nuke = PowerAuto("Nuke", parent, Power("nuke"), 20);
            var blast = EngineLoop.NewPrefab("Nuke Blast", typeof(Animator), typeof(Nuke));
            blast.GetComponent<Nuke>().Set("nukeAnimator", blast.GetComponent<Animator>()).Set("ExplosionSound", Sound("Nuke")).Set("warningSound", Sound("Nuke Warning"));
            PowerEvent(nuke).AddListener(nuke.gameObject.AddComponent<SingleUsablePrefabSpawner>().Set("prefabToSpawn", blast).SpawnPrefab);
            // The nuke costs 20; the upgrade lowers it to 12 through the cost changer and reverts
            // it when unequipped.
            var cheaper = nuke.gameObject.AddComponent<CostChanger>().Set("usable", nuke).Set("newCost", 12);
            PowerUpgrade(nuke, "nuke", cheaper.ChangeCost, cheaper.RevertCost);

            var freeze = PowerClicker("Freeze Bomb", parent, Power("freeze_bomb"), 10, "");
            var bomb = EngineLoop.NewPrefab("Freeze Bomb", typeof(SpriteRenderer), typeof(Airstrike), typeof(FreezeBomb));
            // A zero-damage blast of radius 2.5 that freezes enemies for 4 s. It is launched as a
            // single bomb.
            bomb.GetComponent<Airstrike>().Set("damage", 0).Set("radius", 2.5f).Set("explosionSound", Sound("Freeze"));
            bomb.GetComponent<FreezeBomb>().Set("targetLayers", enemies).Set("duration", 4f).Set("freezeEffect", BuffFreezeEffect());
            PowerLauncher(freeze, bomb, 1);
            // The same freeze bomb prefab is held by a ReplaceAirstrike on an inactive child,
            // which only the upgrade turns on.
            var replace = PowerChild(freeze, "Freezing Airstrike").AddComponent<ReplaceAirstrike>().Set("newAirstrikePrefab", bomb);
            PowerUpgrade(freeze, "freeze_bomb", () => replace.gameObject.SetActive(true), () => replace.gameObject.SetActive(false));

            var strike = PowerClicker("Healing Strike", parent, Power("healing_strike"), 10, "");
            // Each area lasts 6 s and the launcher drops 3 of them.
            var area = PowerHealArea("Healing Strike Area", 6f);
            area.AddComponent<HealStrike>().Set("destroyer", area.GetComponent<DestroyAfterDuration>());
            BuffGrowingArea(area.GetComponent<ApplyHealInArea>());
            // The upgrade edits the prefab's component, so areas spawned afterwards heal 8 per
            // second instead of 4.
            PowerUpgrade(strike, "healing_strike", () => area.GetComponent<ApplyHealInArea>().HealPerSecond = 8f, () => area.GetComponent<ApplyHealInArea>().HealPerSecond = 4f);
            strike.gameObject.AddComponent<HealStrikeHealingLimiter>().Set("launcher", PowerLauncher(strike, area, 3));
            // The same click also calls the medikit spawner at the clicked point.
            var medikitDrop = new Vector3UnityEvent();
            medikitDrop.AddListener(medikits.SpawnContainer);
            strike.gameObject.AddComponent<GenericEventAtPosition>().Set("eventOnMousePosition", medikitDrop);
            strike.gameObject.AddComponent<ClickerUsableCombiner>().Set("usableToListenTo", strike);

            var group = PowerAuto("Group Heal", parent, Power("group_heal"), 10);
            // Group heal areas last 3 s. The upgrade raises the spawner's amount from 1 to 2 and
            // lowers it back when unequipped.
            var groupSpawner = group.gameObject.AddComponent<AtPositionSpawner>().Set("prefab", PowerHealArea("Group Heal Area", 3f)).Set("postProcessInstance", new GOUnityEvent());
            var groupHeal = group.gameObject.AddComponent<MultiGroupHeal>().Set("spawner", groupSpawner);
            PowerUpgrade(group, "group_heal", () => groupSpawner.Amount = 2, () => groupSpawner.Amount = 1);
            var glow = PowerChild(group, "Group Heal Glow");
            var shown = group.gameObject.AddComponent<MegaHealRepresentation>().Set("healSound", Sound("Heal")).Set("megaHeal", glow);
            // Both listeners run on activation: the heals are placed on the characters, and the
            // glow shows for 3 s.
            PowerEvent(group).AddListener(_ => groupHeal.SpawnGroupHealOnCharacters());
            PowerEvent(group).AddListener(_ => shown.EnableHeal(3f));

            var polymorph = PowerAuto("Polymorph", parent, Power("polymorph"), 15);
            var puff = EngineLoop.NewPrefab("Polymorph Puff", typeof(SpriteRenderer), typeof(DestroyAfterDuration));
            puff.GetComponent<DestroyAfterDuration>().Set("duration", 0.5f);
            // Zombies are replaced with the first leveled prefab of the walker, and rats with that
            // of the runner. The upgrade points at the Boss rarity.
            var morph = polymorph.gameObject.AddComponent<PolymorphPower>()
                .Set("replacementZombie", Zombie("walker").LeveledPrefabs[0].gameObject)
                .Set("particlePrefab", puff.transform)
                .Set("sound", Sound("Polymorph"))
                .Set("replacementRat", Zombie("runner").LeveledPrefabs[0].gameObject)
                .Set("upgradeTargetRarity", ProjectAsset<Rarity>("Boss"));
            PowerEvent(polymorph).AddListener(_ => morph.TriggerPolymorph());
            PowerUpgrade(polymorph, "polymorph", () => morph.SetUpgrade(true), () => morph.SetUpgrade(false));

            var scan = PowerClicker("Scan", parent, Power("scan"), 10, "");
            var scanner = EngineLoop.NewPrefab("Scan");
            var wave = new GameObject("Scan Wave");
            wave.transform.SetParent(scanner.transform, false);
            wave.AddComponent<SpriteRenderer>();
            // The light's outer radius of 4 matches the scan radius of 4.
            var light = wave.AddComponent<UnityEngine.Experimental.Rendering.Universal.Light2D>();
            light.pointLightOuterRadius = 4f;
            var pickups = LootPickups();
            // Each scan drops between 2 and 5 currency items from a list of parts and food,
            // highlighted in yellow for 0.5 s.
            var scanning = wave.AddComponent<Scan>().Set("dropableItemList", LootList(pickups.Parts, 3f, pickups.Food, 1f))
                .Set("minCurrencyItems", 2f).Set("maxCurrencyItems", 5f).Set("highlightColor", Color.yellow).Set("hightlightDuration", 0.5f)
                .Set("scanDuration", 1f).Set("scanRadius", 4f).Set("scanSound", Sound("Scan")).Set("scanLight", light);
            // Crate chance is 0.05, and 0.5 while the upgrade is equipped.
            PowerUpgrade(scan, "scan", () => scanning.ChanceForCrate = 0.5f, () => scanning.ChanceForCrate = 0.05f);
            // The scanner prefab is spawned at the clicked position.
            PowerEvent(scan).AddListener(scan.gameObject.AddComponent<AtPositionSpawner>().Set("prefab", scanner).Set("postProcessInstance", new GOUnityEvent()).SpawnAtPosition);

            var airdrop = PowerAuto("Airdrop", parent, Power("airdrop"), 15);
            // Drops 2 supply crates within radius 3; the upgrade adds one for 3 and removes it
            // when unequipped.
            var dropper = airdrop.gameObject.AddComponent<Airdropper>().Set("dropPrefab", PowerSupplyDrop()).Set("planeMover", PowerPlane(airdrop.gameObject)).Set("radius", 3f).Set("amount", 2);
            PowerEvent(airdrop).AddListener(dropper.SpawnDrops);
            PowerUpgrade(airdrop, "airdrop", () => dropper.IncreaseAmount(1), () => dropper.DecreaseAmount(1));

            var charge = PowerAuto("Supercharge", parent, Power("supercharge"), 10);
            // Refreshes 1 slot, or 2 with the upgrade. The upgrade also turns on a nightfall
            // refresh of 1 slot held on an inactive child.
            var charger = charge.gameObject.AddComponent<SuperCharger>().Set("slotsToRefresh", 1);
            PowerEvent(charge).AddListener(_ => charger.SuperCharge());
            var nightfall = PowerChild(charge, "Nightfall Refresh").AddComponent<RefreshPowersOnNightfall>().Set("slotsToRefresh", 1);
            PowerUpgrade(charge, "supercharge", () => nightfall.gameObject.SetActive(true), () => nightfall.gameObject.SetActive(false));
            PowerUpgrade(charge, "supercharge", () => charger.SetSlotCount(2), () => charger.SetSlotCount(1));

            var fire = PowerAuto("Fire Trail", parent, Power("fire_trail"), 10);
            var flame = EngineLoop.NewPrefab("Fire", typeof(SpriteRenderer), typeof(CircleCollider2D), typeof(FireTrail), typeof(ApplyDamageWhileActive), typeof(SpawnPrefabsInRadius), typeof(DeferredPrefabSpawn));
            // A 0.3 trigger collider marks the flame, while its damage is 10 per second of fire,
            // applied every 0.5 s within 0.8.
            flame.GetComponent<CircleCollider2D>().isTrigger = true;
            flame.GetComponent<CircleCollider2D>().radius = 0.3f;
            flame.GetComponent<ApplyDamageWhileActive>().Set("effectLayerMask", enemies).Set("effectInterval", 0.5f).Set("effectRadius", 0.8f).Set("damagePerSecond", 10f).Set("damageType", DamageType.Fire);
            var embers = EngineLoop.NewPrefab("Embers", typeof(SpriteRenderer), typeof(DestroyAfterDuration));
            embers.GetComponent<DestroyAfterDuration>().Set("duration", 1f);
            flame.GetComponent<SpawnPrefabsInRadius>().Set("amount", 1).Set("prefab", embers).Set("radius", 0.5f);
            // After 2 s the flame spawns one ember, which lasts 1 s, within 0.5, through its own
            // SpawnPrefabsInRadius.
            flame.GetComponent<DeferredPrefabSpawn>().Set("spawnDelay", 2f).Set("poolingDelay", 0.5f).Set("prefabSpawner", flame.GetComponent<SpawnPrefabsInRadius>());
            // The trail spawns flames on the usable's transform for 10 s, checking a 0.5 radius
            // for colliders.
            var trail = fire.gameObject.AddComponent<SpawnPrefabTrailOnTransform>().Set("parent", fire.transform).Set("prefab", flame.transform)
                .Set("spawningDuration", 10f).Set("colliderCheckRadius", 0.5f).Set("itemRef", BaseItem("lighter")).Set("feedbackShowTime", 2f);
            var center = fire.gameObject.AddComponent<MoveToScreenCenter>().Set("radius", 2f);
            // The move to the screen center is added before the trail starts, so the trail begins
            // where the usable has been moved to.
            PowerEvent(fire).AddListener(_ => center.ToScreenCenter(fire.gameObject));
            PowerEvent(fire).AddListener(_ => trail.StartSpawning());
            var burning = PowerChild(fire, "Burning Zombies");
            BuffFireDamage(burning);
            PowerUpgrade(fire, "fire_trail", () => burning.SetActive(true), () => burning.SetActive(false));
            return groupHeal;
        }

        // The basic heal's medikit, flown in now and then to a healed survivor or a healing
        // strike; the food it costs when a daily makes healing take apples; and the feedback of a
        // heal that cost no energy.
        private static MediKitSpawner PowerMedikits(ClickerUsable heal)
        {
            var container = EngineLoop.NewPrefab("Medikit", typeof(SpriteRenderer), typeof(CircleCollider2D), typeof(ItemContainer));
            container.GetComponent<ItemContainer>().Set("iconRenderer", container.GetComponent<SpriteRenderer>());
            // The food cost modifier reads the heal's validator, so this must run after HealUsable
            // has added it.
            heal.gameObject.AddComponent<HealingFoodCostModifier>().Set("validator", heal.GetComponent<SurvivorHealerValidator>());
            heal.gameObject.AddComponent<UsableDidntUseEnergyFeedback>().Set("usable", heal).Set("itemRef", BaseItem("apple")).Set("feedbackShowTime", 2f);
            // Each heal has a 25 chance to fly in a medikit that boosts by 20 and lands within
            // 1.5. The plane is a new mover on the heal's object.
            return heal.gameObject.AddComponent<MediKitSpawner>()
                .Set("ContainerPrefab", container)
                .Set("healer", heal.GetComponent<SurvivorHealer>())
                .Set("mediItem", ProjectAsset<UtilityItem>("Medikit", kit => kit.Set("icon", new Sprite()).Set("boostAmount", 20)))
                .Set("chance", 25f)
                .Set("planeMover", PowerPlane(heal.gameObject))
                .Set("radius", 1.5f)
                .Set("itemRef", BaseItem("medikit"))
                .Set("feedbackShowTime", 2f);
        }

        // A heal that pulses over the survivors within it until it is gone.
        private static GameObject PowerHealArea(string name, float duration)
        {
            var area = EngineLoop.NewPrefab(name, typeof(SpriteRenderer), typeof(DestroyAfterDuration), typeof(ApplyHealInArea));
            area.GetComponent<DestroyAfterDuration>().Set("duration", duration);
            // The mask is built from the PlayerUnit layer index, so only survivors are healed.
            // They receive 4 per second, applied every 0.5 s within 1.5.
            area.GetComponent<ApplyHealInArea>().Set("effectLayerMask", (LayerMask)(1 << CombatLayer("PlayerUnit"))).Set("effectInterval", 0.5f)
                .Set("effectRadius", 1.5f).Set("healPerSecond", 4f).Set("healSound", Sound("Heal"));
            return area;
        }

        // A supply crate that falls from the plane and bursts into parts and food where it lands.
        public static GameObject PowerSupplyDrop()
        {
            var drop = EngineLoop.NewPrefab("Supply Drop", typeof(SpriteRenderer), typeof(Animator), typeof(GenericAirdrop), typeof(GenericAidropLoot));
            var fall = new AnimationClip { name = "Fall", length = 1f };
            // The 1 s fall clip fires FinishedDrop at its last moment, which ends the drop
            // animation.
            fall.AddEvent(new AnimationEvent { time = 1f, functionName = "FinishedDrop" });
            drop.GetComponent<Animator>().runtimeAnimatorController = new RuntimeAnimatorController { animationClips = new[] { fall } };
            drop.GetComponent<GenericAirdrop>().Set("animator", drop.GetComponent<Animator>()).Set("crate", drop.GetComponent<SpriteRenderer>()).Set("openedSprite", RunBlankSprite());
            var pickups = LootPickups();
            drop.GetComponent<GenericAidropLoot>().Set("dropLists", new[]
            {
                new GenericDropList
                {
                    // The list always drops and draws 3 times. Parts weigh 2 and food 1, so on
                    // average two of the three draws are parts.
                    DropChance = 1f,
                    DrawAmount = 3,
                    ItemSet = new[] { new ItemSet { weight = 2, itemPrefabs = new[] { pickups.Parts } }, new ItemSet { weight = 1, itemPrefabs = new[] { pickups.Food } } }
                }
            });
            return drop;
        }

        // A station on the map worked for parts: what it does while it runs, then what ends it.
        private static GameObject PowerActivatable(GameObject station, string id, int parts, float cooldown, UnityAction[] activate, UnityAction[] end)
        {
            var onActivate = new UnityEvent();
            var onEnded = new UnityEvent();
            // Every action in each array becomes a listener, so a station can start and stop
            // several effects together.
            System.Array.ForEach(activate, onActivate.AddListener);
            System.Array.ForEach(end, onEnded.AddListener);
            station.AddComponent<EventBasedActivatable>()
                .Set("_costToActivate", new GameBalance.GameEconomyAmount { Parts = parts })
                .Set("cooldownTime", cooldown)
                .Set("id", id)
                .Set("OnActivate", onActivate)
                .Set("OnEnded", onEnded);
            // Each station also gets the pop-up that shows its parts cost.
            PowerCostDisplay(station);
            return station;
        }

        // The pop-up over a station with the parts it costs.
        private static void PowerCostDisplay(GameObject station)
        {
            var popup = UI("Cost", station.transform, Vector2.one);
            popup.gameObject.AddComponent<Animator>();
            popup.gameObject.AddComponent<ActivatableCostDisplay>()
                .Set("partsIcon", UI("Parts Icon", popup, Vector2.zero).gameObject)
                .Set("partsText", UI("Parts", popup, Vector2.zero).gameObject.AddComponent<Text>());
        }

        // A gas tank: worked, its cloud freezes every zombie on the map for a while.
        private static GameObject PowerGasTank()
        {
            var tank = EngineLoop.NewPrefab("Gas Tank", typeof(SpriteRenderer), typeof(BoxCollider2D));
            var gas = BuffSlowGas(tank);
            var cloud = EngineLoop.NewPrefab("Gas Cloud", typeof(SpriteRenderer), typeof(DestroyAfterDuration));
            cloud.GetComponent<DestroyAfterDuration>().Set("duration", 5f);
            var puff = tank.AddComponent<SpawnPrefabOnTransform>().Set("prefab", cloud);
            // The gas tank costs 5 parts and cools down for 45 s. Working it starts the slowing
            // gas and puffs a cloud that lasts 5 s, and its end stops the gas.
            return PowerActivatable(tank, "gas_tank", 5, 45f, new UnityAction[] { gas.ActivateGas, puff.SpawnPrefab }, new UnityAction[] { gas.StopGas });
        }

        // A med station: worked, it heals the squad every second and makes it tougher for a while.
        private static GameObject PowerMedStation()
        {
            var station = EngineLoop.NewPrefab("Med Station", typeof(SpriteRenderer), typeof(BoxCollider2D));
            var glow = PowerChild(station.transform, "Heal Glow");
            // The med station costs 10 parts with a 60 s cooldown. While it runs it heals 5 per
            // second and buffs the squad; its end stops both.
            var healer = station.AddComponent<MegaHealer>().Set("healAmountPerSecond", 5).Set("healSound", Sound("Heal")).Set("megaHeal", glow);
            var tougher = BuffGiveAll(station);
            return PowerActivatable(station, "med_station", 10, 60f, new UnityAction[] { healer.Heal, tougher.DoBuff }, new UnityAction[] { healer.Stop, tougher.EndBuff });
        }

        // A gamepad button that calls the action.
        private static void PowerButton(GameObject go, RewiredButtonKey key, UnityAction activate)
        {
            var action = new UnityEvent();
            action.AddListener(activate);
            go.AddComponent<ControllerTriggeredAction>().Set("buttonKey", key).Set("action", action);
        }

        // A basic power's toggle with its icon, energy bar and the selector of the category's usables.
        private static GameObject PowerCategory(RectTransform parent, string name, Usable usable, EnergyType energy, PanelTweenSetting tween, params Usable[] more)
        {
            var rect = UI(name + " Category", parent, new Vector2(100f, 100f));
            var portrait = rect.gameObject.AddComponent<BasicPowerCategoryPortrait>()
                .Set("category", new BasicPowerCategoryPortrait.UsableCategory { categoryName = name }.Set("usables", new[] { usable }.Concat(more).ToArray()))
                .Set("iconImage", UI("Icon", rect, new Vector2(80f, 80f)).gameObject.AddComponent<Image>());
            portrait.toggle = rect.gameObject.AddComponent<Toggle>();
            var bar = UI("Energy", rect, new Vector2(100f, 10f));
            bar.gameObject.AddComponent<EnergyRepresentationWithPrediction>()
                .Set("energy", energy)
                .Set("fill", UI("Fill", bar, Vector2.zero).gameObject.AddComponent<Image>())
                .Set("backgroundFill", UI("Background Fill", bar, Vector2.zero).gameObject.AddComponent<Image>())
                .Set("amountText", UI("Amount", bar, Vector2.zero).gameObject.AddComponent<Text>());

            // One icon prefab per category is used by the selector for each usable it lists.
            var icon = (RectTransform)EngineLoop.NewPrefab(name + " Usable Icon", typeof(RectTransform)).transform;
            Button("Button", icon);
            icon.gameObject.AddComponent<UsableInventoryRepresentation>()
                .Set("powerIcon", UI("Image", icon, new Vector2(80f, 80f)).gameObject.AddComponent<Image>())
                .Set("HighLightObject", UI("Highlight", icon, Vector2.zero).gameObject);
            var selector = UI("Usable Selector", rect, new Vector2(300f, 100f));
            selector.gameObject.AddComponent<UsableFromCategorySelector>()
                .Set("tweenSetting", tween)
                .Set("itemPrefab", icon.GetComponent<UsableInventoryRepresentation>())
                .Set("content", UI("Usables", selector, Vector2.zero))
                .Set("tweenContainer", selector);
            // The Choose button opens this category's selector. The GameObject is returned so a
            // caller can add components to it, as the squad heal does.
            Button("Choose", rect).onClick.AddListener(portrait.OpenSelector);
            return rect.gameObject;
        }

        // The slots panel, the picker of found powers with its new-power badge, the power bubble
        // and the slot unlocker.
        private static void PowerPanels(RectTransform canvas, PanelTweenSetting tween, Inventory inventory)
        {
            new GameObject("Power Slot Unlocker").AddComponent<SpecialSlotUnlocker>().Set("unlockSound", Sound("Unlock"));

            var bubble = UI("Special Power Info Bubble", canvas, new Vector2(300f, 200f));
            bubble.gameObject.AddComponent<CanvasGroup>();
            bubble.gameObject.AddComponent<SpecialPowerInfoBubble>()
                .Set("tweenSetting", tween)
                .Set("nameField", Text("Name", bubble))
                .Set("descriptionObject", UI("Description", bubble, Vector2.zero).gameObject)
                .Set("descriptionField", Text("Description Text", bubble))
                .Set("flavourTextField", Text("Flavour", bubble))
                .Set("swapButton", UI("Swap", bubble, Vector2.zero).gameObject)
                .Set("purchaseButton", UI("Purchase", bubble, Vector2.zero).gameObject)
                .Set("upgradeObject", UI("Upgrade", bubble, Vector2.zero).gameObject)
                .Set("UpgradeTitleField", Text("Upgrade Title", bubble))
                .Set("UpgradeDescriptionField", Text("Upgrade Description", bubble))
                .Set("costObject", UI("Cost", bubble, Vector2.zero).gameObject)
                .Set("costField", Text("Cost Text", bubble))
                .Set("upgradeButton", UI("Upgrade Button", bubble, Vector2.zero).gameObject)
                .Set("unlockCostObject", UI("Unlock Cost", bubble, Vector2.zero).gameObject)
                .Set("unlockCostField", Text("Unlock Cost Text", bubble))
                .Set("unlockButton", UI("Unlock Button", bubble, Vector2.zero).gameObject);

            // The slot portrait prefab shows locked, empty, equipped and selected states, an
            // energy bar, and an overlay for when its power can't be used.
            var portrait = PowerIcon<SpecialPowerPortrait>("Special Power Portrait");
            var energy = UI("Energy", portrait.transform, new Vector2(100f, 10f));
            portrait.Set("lockedObject", UI("Locked", portrait.transform, Vector2.zero).gameObject)
                .Set("emptyObject", UI("Empty", portrait.transform, Vector2.zero).gameObject)
                .Set("equippedObject", UI("Equipped", portrait.transform, Vector2.zero).gameObject)
                .Set("selectedObject", UI("Selected", portrait.transform, Vector2.zero).gameObject)
                .Set("energyRepresentation", energy.gameObject.AddComponent<EnergyRepresentation>()
                    .Set("fill", UI("Fill", energy, Vector2.zero).gameObject.AddComponent<Image>())
                    .Set("amountText", UI("Amount", energy, Vector2.zero).gameObject.AddComponent<Text>()))
                .Set("notAvailableOverlay", UI("Not Available", portrait.transform, Vector2.zero).gameObject.AddComponent<PowerNotAvailableOverlay>());
            // The overlay was just added as the portrait's only PowerNotAvailableOverlay, so the
            // search returns that component.
            var overlay = portrait.GetComponentInChildren<PowerNotAvailableOverlay>();
            overlay.Set("overlay", UI("Overlay", overlay.transform, Vector2.zero).gameObject);
            var slotsPanel = UI("Special Power Slots Panel", canvas, new Vector2(400f, 120f));
            slotsPanel.gameObject.AddComponent<SpecialPowerSlotsPanel>()
                .Set("tweenSetting", tween)
                .Set("itemPrefab", portrait)
                .Set("content", UI("Slots", slotsPanel, Vector2.zero))
                .Set("cancelButton", Button("Cancel", slotsPanel));

            // The badge object is also the badge it switches.
            var badgeIcon = UI("New Power Badge Icon", canvas, new Vector2(24f, 24f)).gameObject;
            var badge = badgeIcon.AddComponent<NewItemBadge>().Set("inventory", inventory).Set("badge", badgeIcon);
            var representation = PowerIcon<SpecialPowerRepresentation>("Special Power Representation");
            representation.Set("newIcon", UI("New", representation.transform, Vector2.zero).gameObject);
            // The canvas must already hold a "Base Item Inventory Panel"; the picker shares that
            // panel's slot manager.
            var itemPanel = canvas.Find("Base Item Inventory Panel").GetComponent<BaseItemInventoryPanel>();
            var picker = UI("Special Power Inventory Panel", canvas, new Vector2(600f, 400f));
            var pickerCancel = Button("Cancel", picker);
            // Shows 3 columns by 2 rows, so a page holds 6 powers.
            var panel = picker.gameObject.AddComponent<SpecialPowerInventoryPanel>()
                .Set("tweenSetting", tween)
                .Set("openSound", Sound("Panel Open"))
                .Set("closeSound", Sound("Panel Close"))
                .Set("highlightSound", Sound("Highlight"))
                .Set("itemPrefab", representation)
                .Set("content", UI("Powers", picker, Vector2.zero))
                .Set("cancelButton", pickerCancel)
                .Set("collums", 3)
                .Set("maxRows", 2)
                .Set("navigationButtons", UI("Page Buttons", picker, Vector2.zero).gameObject)
                .Set("pageNumberDisplay", Text("Page Number", picker))
                .Set("inventory", inventory)
                .Set("baseItemSlotManager", Fields.Get(itemPanel, "baseItemSlotManager"))
                .Set("ribbonObject", UI("Ribbon", picker, Vector2.zero).gameObject)
                .Set("newPowerBadge", badge);
            // The cancel button closes the picker through the panel.
            pickerCancel.onClick.AddListener(() => panel.ClosePanel());
            picker.gameObject.AddComponent<DisablePauseButtonWhilePanelOpen>();
        }

        // An icon prefab of a power: the button it is chosen with, its image and state markers.
        private static T PowerIcon<T>(string name) where T : AbstractSelectableSpecialPower
        {
            var root = (RectTransform)EngineLoop.NewPrefab(name, typeof(RectTransform)).transform;
            root.sizeDelta = new Vector2(100f, 100f);
            Button("Button", root);
            // The icon gets a button, an 80 by 80 image, highlight and upgraded markers, and a
            // sprite for when it is empty.
            return root.gameObject.AddComponent<T>()
                .Set("imageField", UI("Image", root, new Vector2(80f, 80f)).gameObject.AddComponent<Image>())
                .Set("HighLightObject", UI("Highlight", root, Vector2.zero).gameObject)
                .Set("upgradeObject", UI("Upgraded", root, Vector2.zero).gameObject)
                .Set("emptySprite", new Sprite());
        }
    }
}
