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
            var tween = PanelTween(0.2f, 0.2f);
            var enemies = (LayerMask)LayerMask.GetMask("EnemyUnit");

            var root = new GameObject("Powers");
            var manager = root.AddComponent<UsableManager>();
            root.AddComponent<WorldMouseClicker>().Set("cam", camera.GetComponent<Camera>());
            root.AddComponent<ActivatablesActivator>();
            root.AddComponent<SpecialPowerSelector>();

            var basics = UI("Basic Powers", canvas, new Vector2(300f, 120f));
            basics.gameObject.AddComponent<UsablesToggleGroup>().Set("myToggleGroup", basics.gameObject.AddComponent<ToggleGroup>());
            basics.GetComponent<ToggleGroup>().allowSwitchOff = true;
            var healEnergy = PowerEnergy("Heal Energy", 10, root.transform);
            var heal = HealUsable("Heal", root.transform, healEnergy, 10, "usables/heal");
            var strikeEnergy = PowerEnergy("Airstrike Energy", 20, root.transform);
            var strike = AirstrikeUsable("Airstrike", root.transform, strikeEnergy, 20, "usables/airstrike", 1, enemies);
            manager.Set("healUsable", heal).Set("airstrikeUsable", strike);
            PowerCategory(basics, "Heal", heal, healEnergy, tween, MedkitHeal(root.transform, healEnergy));
            PowerCategory(basics, "Airstrike", strike, strikeEnergy, tween);
            PowerButton(heal.gameObject, RewiredButtonKey.UseHeal, heal.gameObject.AddComponent<ControllerActivatedUsable>().Set("usable", heal).ActivateUsable);
            PowerButton(strike.gameObject, RewiredButtonKey.UseAirStrike, strike.gameObject.AddComponent<ControllerActivatedUsable>().Set("usable", strike).ActivateUsable);

            var slots = new GameObject("Power Slots");
            var proxies = new SpecialPowerSlotProxy[3];
            for (var i = 0; i < proxies.Length; i++)
            {
                var energy = PowerEnergy($"Power Slot {i + 1}", 0, slots.transform, out var owner);
                var proxy = proxies[i] = owner.AddComponent<SpecialPowerSlotProxy>().Set("energyType", energy);
                proxy.gameObject.AddComponent<EnergyRefiller>().Set("refillAmountInPercent", 1f);
                PowerButton(proxy.gameObject, RewiredButtonKey.UseSpecialPower1 + i, proxy.gameObject.AddComponent<ControllerActivatedSpecialSlot>().Set("slot", proxy).ActivateUsable);
            }
            PowerButton(slots, RewiredButtonKey.UseSelectedSpecialPower, slots.AddComponent<ControllerActivatedCurrentSpecialPower>().Set("slots", proxies).ActivateUsable);

            var powers = new GameObject("Special Power Usables").transform;
            AirstrikeUsable("Precise Airstrike", powers, Power("airstrike"), 10, "", 3, enemies);
            HealUsable("Heal Strike", powers, Power("heal"), 5, "");
            var laser = PowerClicker("Orbital Laser", powers, Power("orbital_laser"), 15, "");
            var beam = EngineLoop.NewPrefab("Orbital Laser Beam", typeof(SpriteRenderer), typeof(ApplyDamageWhileActive), typeof(OrbitalLaser));
            beam.GetComponent<ApplyDamageWhileActive>().Set("effectLayerMask", enemies).Set("effectInterval", 0.5f).Set("effectRadius", 1.5f).Set("damageType", DamageType.Lightning);
            beam.GetComponent<OrbitalLaser>().Set("duration", 8f).Set("startDelay", 1f).Set("movementSpeed", 2f).Set("enemySearchLayer", enemies);
            var beamSpawner = laser.gameObject.AddComponent<AtPositionSpawner>().Set("prefab", beam).Set("postProcessInstance", new GOUnityEvent());
            ((Vector3UnityEvent)Fields.Get(laser, "eventOnMousePosition")).AddListener(beamSpawner.SpawnAtPosition);

            PowerPanels(canvas, tween, PowerInventory());

            var generator = EngineLoop.NewPrefab("Generator", typeof(SpriteRenderer), typeof(BoxCollider2D));
            var charger = generator.AddComponent<EnergyCharger>().Set("type", proxies[0].EnergyTypeToUse).Set("amount", 100);
            var onActivate = new UnityEvent();
            onActivate.AddListener(charger.GiveEnergy);
            generator.AddComponent<EventBasedActivatable>()
                .Set("_costToActivate", new GameBalance.GameEconomyAmount { Parts = 10 })
                .Set("cooldownTime", 30f)
                .Set("id", "generator")
                .Set("OnActivate", onActivate)
                .Set("OnEnded", new UnityEvent());
            UI("Cooldown", generator.transform, Vector2.one).gameObject.AddComponent<Image>().gameObject.AddComponent<ActivatableCooldownCircle>();
            new GameObject("Map Activatables").AddComponent<ActivatableSpawner>()
                .Set("possibleActivatables", new List<ActivatableSpawner.ActivatableWeight> { new ActivatableSpawner.ActivatableWeight { activatablePrefab = generator, weight = 1 } })
                .Set("possibleSpawnPositions", new List<Transform> { RunPoint("Generator Spot", null, new Vector3(8f, -4f, 0f)) });
        }

        // The game's power databases: the daily draws from it, the save looks powers up in it.
        public static SpecialPowerList SpecialPowers()
        {
            return ProjectAsset<SpecialPowerList>("Special Powers", l => l.Set("objects", new ScriptableObject[] { Power("airstrike"), Power("heal"), Power("orbital_laser"), Power("dice") }));
        }

        // The powers the run has found.
        public static Inventory PowerInventory()
        {
            return ProjectAsset<Inventory>("Special Power Inventory");
        }

        // A power asset with its upgrade, each named by its id; its rarity prices it in the shop.
        public static SpecialPowerDefinition Power(string id)
        {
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
            EngineLoop.RunUntil(() => game.WaveInfo.IsWaveRunning && !truck.IsDriving, 30f);
            EngineLoop.Run(0.5f);
            Click(Object.FindObjectOfType<SpecialPowerSlotsPanel>().SpawnedItems[0].MyButton);
            ClickOnMap(truck.transform.position + Vector3.down * 3f);
        }

        // A mouse click on the map: the pointer over the point, the regroup button pressed for a frame.
        public static void ClickOnMap(Vector3 position)
        {
            var player = Rewired.ReInput.players.GetPlayer(0);
            var button = RewiredActionIdHelper.ConvertToId(RewiredButtonKey.UseRegroup);
            Input.SetMousePosition(UnityEngine.Camera.main.WorldToScreenPoint(position));
            player.SetButton(button, true, Rewired.ReInput.controllers.Mouse);
            EngineLoop.Step(EngineLoop.FrameTime);
            player.SetButton(button, false);
            EngineLoop.Step(EngineLoop.FrameTime);
        }

        // An energy, kept full at the start of each wave and refilled by one token a second.
        private static EnergyType PowerEnergy(string name, int max, Transform parent)
        {
            return PowerEnergy(name, max, parent, out _);
        }

        private static EnergyType PowerEnergy(string name, int max, Transform parent, out GameObject owner)
        {
            var energy = ScriptableObject.CreateInstance<EnergyType>().Set("_maxAmount", max).Set("energyName", name).Set("startFull", true).Set("energyColor", Color.cyan);
            energy.name = name;
            var go = new GameObject(name);
            go.transform.SetParent(parent, false);
            go.AddComponent<EnergyResetter>().Set("energyType", energy);
            go.AddComponent<EnergyGenerator>().Set("energy", energy).Set("amount", 1).Set("tickrate", 1f).Set("resetTickingLoopOnUse", true);
            owner = go;
            return energy;
        }

        private static ClickerUsable PowerClicker(string name, Transform parent, ScriptableObject token, int cost, string metaName)
        {
            var go = new GameObject(name);
            go.transform.SetParent(parent, false);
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
            var clicker = PowerClicker(name, parent, token, cost, metaName);
            var particles = EngineLoop.NewPrefab("Heal Particles", typeof(AttachableParticleSystem));
            particles.GetComponent<AttachableParticleSystem>().Set("soundOnAttach", Sound("Heal")).Set("lifetime", 1f);
            var healer = clicker.gameObject.AddComponent<SurvivorHealer>().Set("healParticles", particles.GetComponent<AttachableParticleSystem>()).Set("healAmount", 30);
            healer.Set("validator", clicker.gameObject.AddComponent<SurvivorHealerValidator>().Set("healer", healer));
            clicker.Set("positionValidatorProvider", healer);
            ((Vector3UnityEvent)Fields.Get(clicker, "eventOnMousePosition")).AddListener(healer.HealAtPosition);
            return clicker;
        }

        // A plane flies over the clicked point and drops its bombs there.
        private static ClickerUsable AirstrikeUsable(string name, Transform parent, ScriptableObject token, int cost, string metaName, int bombs, LayerMask targets)
        {
            var clicker = PowerClicker(name, parent, token, cost, metaName);
            var bomb = EngineLoop.NewPrefab(name + " Bomb", typeof(SpriteRenderer), typeof(Airstrike));
            bomb.GetComponent<Airstrike>().Set("targetLayer", targets).Set("explosionSound", Sound("Explosion"));
            var plane = clicker.gameObject.AddComponent<PlaneMover>().Set("planePrefab", EngineLoop.NewPrefab("Plane", typeof(SpriteRenderer))).Set("flyOverSound", Sound("Plane"));
            var launcher = clicker.gameObject.AddComponent<AirstrikeLauncher>().Set("airstrikePrefab", bomb).Set("plane", plane).Set("bombCount", bombs);
            ((Vector3UnityEvent)Fields.Get(clicker, "eventOnMousePosition")).AddListener(launcher.LaunchAirstrike);
            return clicker;
        }

        // A gamepad button that calls the action.
        private static void PowerButton(GameObject go, RewiredButtonKey key, UnityAction activate)
        {
            var action = new UnityEvent();
            action.AddListener(activate);
            go.AddComponent<ControllerTriggeredAction>().Set("buttonKey", key).Set("action", action);
        }

        // A basic power's toggle with its icon, energy bar and the selector of the category's usables.
        private static void PowerCategory(RectTransform parent, string name, Usable usable, EnergyType energy, PanelTweenSetting tween, params Usable[] more)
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
            Button("Choose", rect).onClick.AddListener(portrait.OpenSelector);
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
            var overlay = portrait.GetComponentInChildren<PowerNotAvailableOverlay>();
            overlay.Set("overlay", UI("Overlay", overlay.transform, Vector2.zero).gameObject);
            var slotsPanel = UI("Special Power Slots Panel", canvas, new Vector2(400f, 120f));
            slotsPanel.gameObject.AddComponent<SpecialPowerSlotsPanel>()
                .Set("tweenSetting", tween)
                .Set("itemPrefab", portrait)
                .Set("content", UI("Slots", slotsPanel, Vector2.zero))
                .Set("cancelButton", Button("Cancel", slotsPanel));

            var badgeIcon = UI("New Power Badge Icon", canvas, new Vector2(24f, 24f)).gameObject;
            var badge = badgeIcon.AddComponent<NewItemBadge>().Set("inventory", inventory).Set("badge", badgeIcon);
            var representation = PowerIcon<SpecialPowerRepresentation>("Special Power Representation");
            representation.Set("newIcon", UI("New", representation.transform, Vector2.zero).gameObject);
            var itemPanel = canvas.Find("Base Item Inventory Panel").GetComponent<BaseItemInventoryPanel>();
            var picker = UI("Special Power Inventory Panel", canvas, new Vector2(600f, 400f));
            var pickerCancel = Button("Cancel", picker);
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
            pickerCancel.onClick.AddListener(() => panel.ClosePanel());
            picker.gameObject.AddComponent<DisablePauseButtonWhilePanelOpen>();
        }

        // An icon prefab of a power: the button it is chosen with, its image and state markers.
        private static T PowerIcon<T>(string name) where T : AbstractSelectableSpecialPower
        {
            var root = (RectTransform)EngineLoop.NewPrefab(name, typeof(RectTransform)).transform;
            root.sizeDelta = new Vector2(100f, 100f);
            Button("Button", root);
            return root.gameObject.AddComponent<T>()
                .Set("imageField", UI("Image", root, new Vector2(80f, 80f)).gameObject.AddComponent<Image>())
                .Set("HighLightObject", UI("Highlight", root, Vector2.zero).gameObject)
                .Set("upgradeObject", UI("Upgraded", root, Vector2.zero).gameObject)
                .Set("emptySprite", new Sprite());
        }
    }
}
