/*
 * Builds the base scene's weapon side in code: the scrapper, repairer and bonus-mod parts, the
 * character and comparison bubbles, the weapon inventory panel with its sell and page buttons, the
 * workshop with its mod card panel and custom weapon slots, and the armory. The shared data live
 * in named assets from WeaponAsset, so WeaponInventory, WeaponTypes, WeaponMods and WeaponRarity
 * return the loaded object by that name and create one only when none is found. WeaponTypes calls
 * WeaponMods first, because each type's stat and effect pools are picked from the mod list by
 * name. The energy mods are finished only after load, from the scene's EnergyResetters.
 */
using System.Linq;
using DG.Tweening;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace Start
{
    public static partial class Scenes
    {
        // Weapons in the base: the survivors' portraits open the weapon inventory (equip, repair,
        // sell) with the weapon bubble and its stat bars; the rarity bonus mods of weapon
        // generation; and the workshop, where custom weapons get mod cards.
        static partial void GameWeapons(GameObject camera, RectTransform canvas)
        {
            // These two assets are passed on to the panel, the badge, the scrapper and the
            // workshop, so every part works on one inventory and one type list.
            var inventory = WeaponInventory();
            var types = WeaponTypes();

            var tween = PanelTween(0.3f, 0.2f, Ease.OutBack, Ease.InBack);

            // A full-screen 1920 by 1080 root holds every weapon part and panel made here.
            var root = UI("Weapons", canvas, new Vector2(1920f, 1080f));
            // The scrapper and the repairer are made before the panel exists, so their
            // weaponInventoryPanel fields are filled only after it is built.
            var scrapper = WeaponPart<WeaponScrapper>("Weapon Scrapper", root).Set("weaponInventory", inventory);
            var repairer = WeaponPart<WeaponRepairer>("Weapon Repairer", root);
            // Common, Uncommon and Rare each get 1 bonus mod; Custom has no entry. Because
            // WeaponRarity looks each name up again, the array entries and the three rarity fields
            // point to the same assets.
            WeaponPart<BonusWeaponModifier>("Bonus Weapon Mods", root)
                .Set("bonusModArray", new[] { "Common", "Uncommon", "Rare" }.Select(r => new BonusModsForRarity { Rarity = WeaponRarity(r), BonusMods = 1 }).ToArray())
                .Set("commonRarity", WeaponRarity("Common"))
                .Set("uncommonRarity", WeaponRarity("Uncommon"))
                .Set("rareRarity", WeaponRarity("Rare"));

            // The comparison bubble is built first so the character bubble can store it; its pivot
            // is a child of the character bubble.
            var comparison = WeaponBubble<WeaponComparisonBubble>("Weapon Comparison Bubble", root, tween);
            var bubble = WeaponBubble<CharacterInfoBubble>("Character Info Bubble", root, tween);
            bubble.Set("flipRoot", (RectTransform)bubble.transform)
                .Set("comparisonBubble", comparison)
                .Set("comparisonPivot", UI("Comparison Pivot", bubble.transform, Vector2.zero));

            // The badge watches the weapon inventory and is handed to the panel below.
            var badgeIcon = UI("New Weapon Badge", root, new Vector2(24f, 24f)).gameObject;
            var badge = badgeIcon.AddComponent<NewItemBadge>().Set("inventory", inventory).Set("badge", badgeIcon);
            var panelRect = UI("Weapon Inventory Panel", root, new Vector2(400f, 600f));
            var sellButtons = UI("Sell Buttons", panelRect, Vector2.zero);
            var sell = Button("Sell", sellButtons);
            var sellAll = Button("Sell Broken", sellButtons);
            var pages = UI("Page Buttons", panelRect, Vector2.zero);
            // sellAllButtons lists both the Sell and the Sell Broken button, which sit in the same
            // container as the panel's sellButtonContainer.
            var panel = panelRect.gameObject.AddComponent<WeaponInventoryPanel>()
                .Set("tweenSetting", tween)
                .Set("itemPrefab", WeaponCell())
                .Set("content", UI("Weapons", panelRect, Vector2.zero))
                .Set("cancelButton", Button("Cancel", panelRect))
                .Set("collums", 2)
                .Set("maxRows", 3)
                .Set("navigationButtons", pages.gameObject)
                .Set("pageNumberDisplay", Text("Page Number", panelRect))
                .Set("inventory", inventory)
                .Set("sellButtonContainer", sellButtons.gameObject)
                .Set("ribbonObject", UI("Ribbon", panelRect, Vector2.zero).gameObject)
                .Set("newItemBadge", badge)
                .Set("sellAllButtons", new[] { sell, sellAll });
            // The cancel button is read back through the panel's CancelButton, the same button set
            // in its cancelButton field just above.
            panel.CancelButton.onClick.AddListener(() => panel.ClosePanel());
            Button("Next Page", pages).onClick.AddListener(panel.NextPage);
            Button("Previous Page", pages).onClick.AddListener(panel.PreviousPage);
            // Sell scraps the selected item, and Sell Broken scraps every broken weapon, both
            // through the scrapper.
            sell.onClick.AddListener(scrapper.ScrapItem);
            sellAll.onClick.AddListener(scrapper.ScrapAllBrokenWeapons);
            scrapper.Set("weaponInventoryPanel", panel);
            repairer.Set("weaponInventoryPanel", panel);

            // The workshop receives the same tween, inventory and type list; the armory looks up
            // its own assets again.
            Workshop(root, tween, inventory, types);
            WeaponArmory();

            // The mods that refill the powers' energies, and the lucky find's loot, found in the scene.
            var mods = WeaponMods();
            // Single requires exactly one LuckyFind factory in the mod list, and WeaponMods
            // defines exactly one.
            mods.Objects<LuckyFindModFactory>().Single().Set("possiblePrefabs", new[] { LootPickups().Parts, LootPickups().Food });
            // This waits for load because the EnergyResetter objects come from other scene parts.
            RunOnLoaded(() =>
            {
                // Takes each resetter's energyType, in the order the lookup returns them; with no
                // resetter in the scene, energies[0] below throws.
                var energies = Object.FindObjectsOfType<EnergyResetter>().Select(r => (EnergyType)Fields.Get(r, "energyType")).ToArray();
                // The energy-on-kill mod refills only the first energy found, while
                // recharge-on-crit gets the whole array.
                mods.Objects<EnergyDropOnKillModFactory>().Single().Set("energyToRefill", energies[0]);
                mods.Objects<ResetCDOnCritModFactory>().Single().Set("energyToRefill", energies);
            });
        }

        // The workshop, opened from its button in the base: one slot per custom weapon, built for
        // tools and given a mod card per tier; the rooms page is the rooms' part.
        private static void Workshop(RectTransform root, PanelTweenSetting tween, Inventory inventory, WeaponTypeList types)
        {
            // The mod cards panel is built before the workshop panel because the workshop stores
            // it in modCardsPanel.
            var cardsRect = UI("Workshop Mod Cards Panel", root, new Vector2(1200f, 600f));
            var cardsContent = UI("Cards", cardsRect, Vector2.zero);
            var cards = cardsRect.gameObject.AddComponent<WorkshopModCardsPanel>()
                .Set("tweenSetting", tween)
                .Set("canvasGroup", cardsRect.gameObject.AddComponent<CanvasGroup>())
                .Set("pointer", WeaponPointer("Mod Card Pointer", cardsRect))
                .Set("layout", cardsContent.gameObject.AddComponent<HorizontalLayoutGroup>())
                .Set("itemPrefab", WeaponModCardPrefab())
                .Set("content", cardsContent)
                .Set("initialCardDelay", 0.1f)
                .Set("delayPerCard", 0.05f)
                .Set("cancelButton", Button("Cancel", cardsRect));
            // The cards panel's cancel goes to its own HandleCancelButton, not to a close call.
            cards.CancelButton.onClick.AddListener(cards.HandleCancelButton);

            var rect = UI("Workshop Panel", root, new Vector2(1200f, 800f));
            // The two pages get a CanvasGroup each, and those groups become the workshop's weapon
            // and rooms containers.
            var weaponsPage = UI("Weapons Page", rect, Vector2.zero);
            var roomsPage = UI("Rooms Page", rect, Vector2.zero);
            // Creates one slot per CustomWeaponDefinition in the type list, in list order; the
            // index becomes the seed offset and decides the bubble flip. With the three workshop
            // types from WeaponTypes, there are three slots. If there were none, slots[0] below
            // would throw.
            var slots = types.Objects<CustomWeaponDefinition>().Select((type, i) => WorkshopSlot(weaponsPage, type, inventory, i)).ToArray();
            // UiKitWidgets finds these Toggles by the names "Weapons Tab" and "Rooms Tab". Their
            // 100 by 40 size matches its normal width.
            var weaponsTab = UI("Weapons Tab", rect, new Vector2(100f, 40f)).gameObject.AddComponent<Toggle>();
            var roomsTab = UI("Rooms Tab", rect, new Vector2(100f, 40f)).gameObject.AddComponent<Toggle>();
            // The tab is turned on before any listener is attached, so setting it here runs no
            // workshop handler.
            weaponsTab.isOn = true;
            var workshop = rect.gameObject.AddComponent<WorkshopPanel>()
                .Set("tweenSetting", tween)
                .Set("canvasGroup", rect.gameObject.AddComponent<CanvasGroup>())
                .Set("cancelButton", Button("Close", rect))
                .Set("modCardsPanel", cards)
                .Set("weaponContainer", weaponsPage.gameObject.AddComponent<CanvasGroup>())
                .Set("roomsContainer", roomsPage.gameObject.AddComponent<CanvasGroup>())
                .Set("pointer", WeaponPointer("Workshop Pointer", rect))
                .Set("firstSlot", slots[0])
                .Set("weaponToggleGlyph", WeaponGlyph(weaponsTab.transform))
                .Set("roomToggleGlyph", WeaponGlyph(roomsTab.transform))
                .Set("roomControllerFunctionality", UI("Room Controls", roomsPage, Vector2.zero).gameObject);
            workshop.CancelButton.onClick.AddListener(workshop.HandleCancelButton);
            weaponsTab.onValueChanged.AddListener(workshop.UpdateWeaponsToggle);
            roomsTab.onValueChanged.AddListener(workshop.UpdateRoomsToggle);
            // The manager holds the same slot array as the panel, plus the shared inventory and
            // the Custom rarity asset.
            WeaponPart<CustomWeaponManager>("Custom Weapon Manager", root)
                .Set("slots", slots)
                .Set("weaponInventory", inventory)
                .Set("customRarity", WeaponRarity("Custom"));

            // The workshop opens only from this button, whose visibility OnlyShowDuringGuiState
            // limits. The new-item badge on it uses FoundOneTool as its source.
            var open = Button("Workshop Button", root);
            open.gameObject.AddComponent<OnlyShowDuringGuiState>();
            open.onClick.AddListener(workshop.OpenPanel);
            UI("New Badge", open.transform, new Vector2(24f, 24f)).gameObject.AddComponent<WorkshopNewBadge>()
                .Set("ratable", FoundOneTool());
        }

        // A weapon found on the map now and then comes with a copy of itself.
        private static void WeaponDuplication(GameObject weaponLoot)
        {
            // The duplicator is given a chance of 10, a feedback time of 2, and the base item made
            // by BaseItem("weapon_duplicator") in the UI kit setup.
            weaponLoot.AddComponent<WeaponDuplicator>().Set("chance", 10f).Set("itemRef", BaseItem("weapon_duplicator")).Set("feedbackShowTime", 2f);
        }

        // The armory in the base, worked like the map's activatables: for a while every survivor
        // fights with its flamethrower, then gets its own weapon back.
        private static void WeaponArmory()
        {
            // All four components are created with the object, so the GetComponent calls below
            // always find them. The armory stands at (6, 20).
            var armory = new GameObject("Armory", typeof(SpriteRenderer), typeof(BoxCollider2D), typeof(TemporaryEquipWeapon), typeof(EventBasedActivatable));
            armory.transform.position = new Vector3(6f, 20f, 0f);
            // Single throws unless exactly one type is named "Flamethrower"; WeaponTypes defines
            // that name once. WeaponTypes and WeaponInventory return the shared assets.
            var equip = armory.GetComponent<TemporaryEquipWeapon>()
                .Set("weaponToEquip", WeaponTypes().Objects<WeaponTypeSpecification>().Single(w => w.name == "Flamethrower"))
                .Set("weaponInventory", WeaponInventory());
            // Both events are built and filled before they are assigned, so the activatable
            // receives them with their listeners already in place.
            var onActivate = new UnityEngine.Events.UnityEvent();
            onActivate.AddListener(equip.EquipToAll);
            var onEnded = new UnityEngine.Events.UnityEvent();
            onEnded.AddListener(equip.UnEquipALl);
            // Activating costs 15 parts and lasts 20; the cooldown is 60. The id "armory" names
            // this activatable.
            armory.GetComponent<EventBasedActivatable>()
                .Set("_costToActivate", new GameBalance.GameEconomyAmount { Parts = 15 })
                .Set("cooldownTime", 60f)
                .Set("id", "armory")
                .Set("duration", 20f)
                .Set("OnActivate", onActivate)
                .Set("OnEnded", onEnded);
        }

        // The weapon inventory: a project asset that the run's objects and the weapon panels share.
        public static Inventory WeaponInventory()
        {
            return WeaponAsset("Weapon Inventory", () => ScriptableObject.CreateInstance<Inventory>());
        }

        // The weapon inventory's part of the run's save, in both scenes' run persistency.
        public static WeaponInventoryPersistency WeaponSave()
        {
            // The persistency ties together the shared inventory, type list and mod list, so saves
            // are read against those same assets.
            return WeaponAsset("Weapon Inventory Persistency", () => ScriptableObject.CreateInstance<WeaponInventoryPersistency>()
                .Set("weaponInventory", WeaponInventory())
                .Set("weaponTypeList", WeaponTypes())
                .Set("weaponModList", WeaponMods()));
        }

        // The weapon types with their rarities and mod pools: project assets, as saves name them.
        public static WeaponTypeList WeaponTypes()
        {
            return WeaponAsset("Weapon Types", () =>
            {
                // Mods picks factories by name from the mod list. A name with no match makes First
                // throw. A call with no names gives an empty array, which becomes an empty pool.
                var mods = WeaponMods().Objects<AbstractWeaponModFactory>();
                AbstractWeaponModFactory[] Mods(params string[] names) => names.Select(n => mods.First(m => m.name == n)).ToArray();
                // Pellets and rockets are put on the Bullet layer, which WeaponBulletLayer makes
                // collide with everything but itself.
                var pellet = EngineLoop.NewPrefab("Pellet", typeof(Rigidbody2D), typeof(CircleCollider2D), typeof(Bullet));
                pellet.layer = WeaponBulletLayer();
                // The shell holds the pellet's transform as the prefab it spreads.
                var shell = EngineLoop.NewPrefab("Shotgun Shell", typeof(ShotgunBullet));
                shell.GetComponent<ShotgunBullet>().Set("pelletPrefab", pellet.transform);
                var blast = EngineLoop.NewPrefab("Rocket Blast", typeof(Explodable), typeof(TriggerExplosionShake));
                // Shift binds tighter than OR, so the mask is the enemy layer's bit plus bit 0,
                // Unity's Default layer. If EnemyUnit were layer 9, that would be 512 | 1 = 513.
                blast.GetComponent<Explodable>().Set("targetLayers", (LayerMask)(1 << CombatLayer("EnemyUnit") | 1));
                var rocket = EngineLoop.NewPrefab("Rocket", typeof(Rigidbody2D), typeof(CircleCollider2D), typeof(Rocket));
                rocket.layer = WeaponBulletLayer();
                rocket.GetComponent<Rocket>().Set("explosionPrefab", blast.GetComponent<Explodable>());

                // The arguments are the display name, the id, the rarity name, the number of
                // modifiers, the stat pool, the effect pool, the base stats and the projectile
                // prefab. The shotgun gets 1 modifier from Damage or Pellets and no effect mods.
                var shotgun = WeaponType<WeaponTypeSpecification>("Shotgun", "shotgun", "Uncommon", 1, Mods("Damage", "Pellets"), Mods(),
                    new BaseWeaponStats { _damage = 6f, _range = 4f, _attacksPerSeconds = 0.8f, _ammoInClip = 4f, _reloadDuration = 2f, _bulletSpeed = 15f, _precision = 60f }, shell);
                var launcher = WeaponType<WeaponTypeSpecification>("Rocket Launcher", "rocket_launcher", "Rare", 2, Mods("Damage", "Blast Radius", "Reload"), Mods(),
                    new BaseWeaponStats { _damage = 30f, _range = 7f, _attacksPerSeconds = 0.4f, _ammoInClip = 1f, _reloadDuration = 3f, _bulletSpeed = 10f, _precision = 80f }, rocket);
                // The workshop weapons use the Custom rarity, whose relative chance in
                // WeaponRarity is 0, and take no random modifiers; their mods come from the tier
                // pools below.
                var rifle = WeaponType<CustomWeaponDefinition>("Workshop Rifle", "workshop_rifle", "Custom", 0, Mods(), Mods(),
                    new BaseWeaponStats { _damage = 8f, _range = 6f, _attacksPerSeconds = 2f, _ammoInClip = 12f, _reloadDuration = 1.5f, _bulletSpeed = 20f, _precision = 80f }, pellet);
                var scatter = WeaponType<CustomWeaponDefinition>("Workshop Shotgun", "workshop_shotgun", "Custom", 0, Mods(), Mods(),
                    new BaseWeaponStats { _damage = 5f, _range = 4f, _attacksPerSeconds = 1f, _ammoInClip = 6f, _reloadDuration = 2f, _bulletSpeed = 15f, _precision = 60f }, shell);
                var sidearm = WeaponType<CustomWeaponDefinition>("Workshop Pistol", "workshop_pistol", "Custom", 0, Mods(), Mods(),
                    new BaseWeaponStats { _damage = 6f, _range = 5f, _attacksPerSeconds = 1.5f, _ammoInClip = 8f, _reloadDuration = 1f, _bulletSpeed = 20f, _precision = 85f }, pellet);
                // All three custom types get the same five tier pools, overwriting whatever they
                // held before.
                foreach (var custom in new[] { (CustomWeaponDefinition)rifle, (CustomWeaponDefinition)scatter, (CustomWeaponDefinition)sidearm })
                {
                    custom.Tier1Modifier = WeaponModPool(Mods("Damage", "Reload", "Multishot"));
                    custom.Tier2Modifier = WeaponModPool(Mods("Piercing", "Heal On Kill", "Damage"));
                    custom.Tier3Modifier = WeaponModPool(Mods("Damage", "Pellets", "Reload"));
                    custom.Tier4Modifier = WeaponModPool(Mods("Multishot", "Piercing"));
                    custom.Tier5Modifier = WeaponModPool(Mods("Heal On Kill", "Damage"));
                }
                // This is added after the launcher type was made, but the type refers to the same
                // rocket prefab object, so the launcher's rocket still carries ContactDamage.
                rocket.AddComponent<ContactDamage>();

                // The special weapons, each with its own projectile and its pool of effect mods; the
                // machete cuts with its blade.
                var crossbow = WeaponType<WeaponTypeSpecification>("Crossbow", "crossbow", "Uncommon", 1, Mods("Damage"),
                    Mods("Explosive Hits", "Burning Hits", "Knockback Blast", "Push", "Gore", "Crippling Hits"),
                    new BaseWeaponStats { _damage = 12f, _range = 7f, _attacksPerSeconds = 0.7f, _ammoInClip = 1f, _reloadDuration = 1f, _bulletSpeed = 18f, _precision = 90f }, CombatCrossbowBolt());
                var flamethrower = WeaponType<WeaponTypeSpecification>("Flamethrower", "flamethrower", "Rare", 2, Mods("Damage"),
                    Mods("Fire Trail", "Freeze On Reload", "Heal On Reload", "Shockwave On Reload", "Reload Turret", "Fading Damage", "Instant Reload On Kill"),
                    new BaseWeaponStats { _damage = 3f, _range = 3f, _attacksPerSeconds = 5f, _ammoInClip = 30f, _reloadDuration = 2.5f, _bulletSpeed = 8f, _precision = 50f }, CombatFlame());
                // The muzzle setting is set on the flamethrower's WeaponInformation, not on the
                // type itself.
                flamethrower.WeaponInformation.Set("muzzleSetting", CombatFlameLight());
                var iceGun = WeaponType<WeaponTypeSpecification>("Ice Gun", "ice_gun", "Uncommon", 1, Mods("Reload"),
                    Mods("Energy On Kill", "Recharge On Crit", "Counter Attack", "Lucky Find", "Health After Kills", "Revive After Kills", "Shockwave After Kills"),
                    new BaseWeaponStats { _damage = 6f, _range = 5f, _attacksPerSeconds = 1.2f, _ammoInClip = 8f, _reloadDuration = 1.5f, _bulletSpeed = 14f, _precision = 80f }, CombatIceShard());
                var antiMatter = WeaponType<WeaponTypeSpecification>("Anti Matter Gun", "anti_matter_gun", "Rare", 1, Mods("Damage"), Mods(),
                    new BaseWeaponStats { _damage = 40f, _range = 6f, _attacksPerSeconds = 0.3f, _ammoInClip = 1f, _reloadDuration = 4f, _bulletSpeed = 8f, _precision = 90f }, CombatAntiMatterOrb());
                // This replaces the empty forcedModifiers array that WeaponType set with a pool
                // holding only the Legendary mod.
                antiMatter.Set("forcedModifiers", WeaponModPool(Mods("Legendary")));
                // The machete has a null projectile, a range of 1.2, and no reload time or bullet
                // speed.
                var machete = WeaponType<WeaponTypeSpecification>("Machete", "machete", "Common", 1, Mods("Damage"),
                    Mods("Spiked Armor", "Muzzle Booster", "Toughness", "Last Stand", "Berserk", "Gunslinger"),
                    new BaseWeaponStats { _damage = 8f, _range = 1.2f, _attacksPerSeconds = 1.5f, _ammoInClip = 1f, _reloadDuration = 0f, _bulletSpeed = 0f, _precision = 100f }, null);
                // Pistol comes first in the database, followed by the types built above in this
                // order.
                return RunDatabase<WeaponTypeList>(Pistol(), shotgun, launcher, rifle, scatter, sidearm, crossbow, flamethrower, iceGun, antiMatter, machete);
            });
        }

        // Bullets fly on their own layer, which does not collide with itself (the project's collision matrix).
        private static int WeaponBulletLayer()
        {
            // NameToLayer returns -1 for an unknown name, so the layer is only named the first
            // time.
            if (LayerMask.NameToLayer("Bullet") < 0)
            {
                // Range(8, 24) covers layers 8 to 31, and the first unnamed one becomes Bullet. If
                // all of them are named, First throws.
                LayerMask.SetLayerName(Enumerable.Range(8, 24).First(l => LayerMask.LayerToName(l) == ""), "Bullet");
            }
            var layer = LayerMask.NameToLayer("Bullet");
            // This runs on every call, so the self-collision rule is set again each time, even
            // once the layer exists.
            Physics2D.IgnoreLayerCollision(layer, layer);
            return layer;
        }

        // The mod factories, found by their GUIDs when a saved weapon is read.
        private static WeaponModList WeaponMods()
        {
            // Each factory's GUID is its key, and Mods in WeaponTypes picks factories by their
            // display names, so both must stay as they are. The factories that later replace
            // modParameters (Crippling Hits, Freeze On Reload, Last Stand, Berserk and Gunslinger)
            // drop the single parameter WeaponMod made in favour of two. Legendary ends up with no
            // parameters.
            return WeaponAsset("Weapon Mods", () => RunDatabase<WeaponModList>(
                WeaponStatMod("Damage", "damage", "percent", WeaponBuffs.Damage, 0.1f, 0.3f),
                WeaponStatMod("Pellets", "pellets", "whole", WeaponBuffs.BulletModifierCount, 1f, 3f),
                WeaponStatMod("Blast Radius", "blast_radius", "percent", WeaponBuffs.ExplosionRadius, 0.2f, 0.5f),
                WeaponStatMod("Reload", "reload", "percent", WeaponBuffs.ReloadDuration, 0.1f, 0.3f),
                WeaponMod<PiercingBulletModFactory>("Piercing", "piercing", "percent", "chance", 0.2f, 0.4f),
                WeaponMod<MultiShotWeaponModFactory>("Multishot", "multishot", "whole", "amount", 2f, 2f).Set("maxAngle", 15f),
                WeaponMod<HealOnKillEffectModFactory>("Heal On Kill", "heal_on_kill", "whole", "amount", 2f, 5f),
                WeaponMod<BulletsSpawnOnImpact>("Explosive Hits", "explosive_hits", "whole", "amount", 1f, 1f).Set("prefabTospawn", CombatHitBlast()),
                WeaponMod<BulletsSpawnOnImpact>("Burning Hits", "burning_hits", "whole", "amount", 1f, 1f).Set("prefabTospawn", CombatHitFire()),
                WeaponMod<KnockbackOnImpactFactory>("Knockback Blast", "knockback_blast", "whole", "radius", 2f, 3f).Set("raycastLayermask", CombatEnemies()),
                WeaponMod<PushEffectModModFactory>("Push", "push", "percent", "chance", 0.2f, 0.5f),
                WeaponMod<GoreOnDamageModFactory>("Gore", "gore", "whole", "amount", 1f, 1f),
                WeaponMod<ZombieBuffOnHitFactory>("Crippling Hits", "crippling_hits", "percent", "amount", -0.5f, -0.3f).Set("buff", BuffType.SpeedFactor)
                    .Set("modParameters", new[] { new WeaponModParameter { name = "amount", minValue = -0.5f, maxValue = -0.3f }, new WeaponModParameter { name = "duration", minValue = 1f, maxValue = 2f } }),
                WeaponMod<FireTrailAmmoModFactory>("Fire Trail", "fire_trail", "whole", "amount", 1f, 1f).Set("prefabTospawn", CombatFireTrail()),
                WeaponMod<FreezeOnReloadFactory>("Freeze On Reload", "freeze_on_reload", "whole", "damage", 5f, 10f).Set("freezePrefab", CombatFrost()).Set("mask", CombatEnemies())
                    .Set("modParameters", new[] { new WeaponModParameter { name = "damage", minValue = 5f, maxValue = 10f }, new WeaponModParameter { name = "radius", minValue = 2f, maxValue = 3f } }),
                WeaponMod<HealOnReloadFactory>("Heal On Reload", "heal_on_reload", "whole", "amount", 1f, 3f),
                WeaponMod<InstantiateOnReloadModFactory>("Shockwave On Reload", "shockwave_on_reload", "whole", "amount", 1f, 1f).Set("prefab", CombatShockwave()).Set("useCharacterPos", true),
                WeaponMod<GiveCharacterPrefabModFactory>("Reload Turret", "reload_turret", "whole", "amount", 1f, 1f).Set("prefabTospawn", CombatReloadTurret()),
                WeaponMod<DecreasingBuff>("Fading Damage", "fading_damage", "percent", "amount", 0.3f, 0.6f).Set("buff", WeaponBuffs.Damage).Set("decreaseAmount", 0.02f),
                WeaponMod<InstantReloadOnKillModFactory>("Instant Reload On Kill", "instant_reload_on_kill", "percent", "chance", 0.2f, 0.4f),
                WeaponMod<EnergyDropOnKillModFactory>("Energy On Kill", "energy_on_kill", "percent", "chance", 0.05f, 0.15f),
                WeaponMod<ResetCDOnCritModFactory>("Recharge On Crit", "recharge_on_crit", "whole", "amount", 1f, 1f),
                WeaponMod<CounterAttackEffectModFactory>("Counter Attack", "counter_attack", "percent", "amount", 0.5f, 1f),
                WeaponMod<LuckyFindModFactory>("Lucky Find", "lucky_find", "percent", "chance", 0.05f, 0.15f).Set("sprite", RunBlankSprite()),
                WeaponMod<IncreaseHealthAfterAmountOfKills>("Health After Kills", "health_after_kills", "whole", "amount", 5f, 10f),
                WeaponMod<ReviveAfterKillsModFactory>("Revive After Kills", "revive_after_kills", "whole", "amount", 10f, 20f).Set("prefabTospawn", CombatShockwave()),
                WeaponMod<InstantiateAfterKillsModFactory>("Shockwave After Kills", "shockwave_after_kills", "whole", "amount", 3f, 6f).Set("prefabTospawn", CombatShockwave()).Set("useCharacterPos", true),
                WeaponMod<GiveCharacterPrefabModFactory>("Spiked Armor", "spiked_armor", "whole", "amount", 1f, 1f).Set("prefabTospawn", CombatSpikedArmor()),
                WeaponMod<GiveCharacterPrefabModFactory>("Muzzle Booster", "muzzle_booster", "whole", "amount", 1f, 1f).Set("prefabTospawn", CombatMuzzleBooster()),
                WeaponMod<CharacterStatsModifierFactory>("Toughness", "toughness", "whole", "amount", 10f, 20f).Set("buff", BuffType.AbsoluteMaxHealth),
                WeaponMod<CharacterbuffWithHealthTresholdModFactory>("Last Stand", "last_stand", "whole", "amount", 1f, 1f).Set("buff", BuffType.DamageFactorSum)
                    .Set("modParameters", new[] { new WeaponModParameter { name = "amount", minValue = 1f, maxValue = 1f }, new WeaponModParameter { name = "health", minValue = 1f, maxValue = 1f } }),
                WeaponMod<MultiCharacterBuffModFactory>("Berserk", "berserk", "percent", "amount", 0.1f, 0.2f).Set("numberOfBuffs", 2)
                    .Set("buffTypes", new System.Collections.Generic.List<BuffType> { BuffType.AttackSpeedFactor, BuffType.SpeedFactor })
                    .Set("modParameters", new[] { new WeaponModParameter { name = "attack_speed", minValue = 0.1f, maxValue = 0.2f }, new WeaponModParameter { name = "speed", minValue = 0.1f, maxValue = 0.2f } }),
                WeaponMod<MultiWeaponBuffMod>("Gunslinger", "gunslinger", "percent", "amount", 0.1f, 0.2f).Set("numberOfBuffs", 2)
                    .Set("buffTypes", new System.Collections.Generic.List<WeaponBuffs> { WeaponBuffs.AttackSpeed, WeaponBuffs.Range })
                    .Set("modParameters", new[] { new WeaponModParameter { name = "attack_speed", minValue = 0.1f, maxValue = 0.2f }, new WeaponModParameter { name = "range", minValue = 0.1f, maxValue = 0.2f } }),
                WeaponMod<LegendaryModFactory>("Legendary", "legendary", "whole", "amount", 0f, 0f).Set("modParameters", new WeaponModParameter[0])));
        }

        public static Rarity WeaponRarity(string name)
        {
            return WeaponAsset(name, () =>
            {
                // An unknown name gives index -1, and indexing any of the arrays below with it
                // throws. For "Rare", the index is 2, giving blue, a relative chance of 2, a base
                // price of 20 * 3 = 60 and a worth multiplier of 3.
                var index = System.Array.IndexOf(new[] { "Common", "Uncommon", "Rare", "Custom" }, name);
                return ScriptableObject.CreateInstance<Rarity>()
                    .Set("index", index)
                    .Set("rarityName", name)
                    .Set("rarityColor", new[] { Color.white, Color.green, Color.blue, new Color(1f, 0.5f, 0f) }[index])
                    .Set("rarityIcon", RunBlankSprite())
                    .Set("relativeChance", new[] { 10f, 5f, 2f, 0f }[index])
                    .Set("lootNiveuAdjustments", new Rarity.LootNiveuRelativeChanceAdjustment[0])
                    .Set("basePrice", 20f * (index + 1))
                    .Set("weaponWorthMultiplier", index + 1f);
            });
        }

        private static T WeaponAsset<T>(string name, System.Func<T> create) where T : ScriptableObject
        {
            // Returns the first loaded object of this type with the name, and creates one only
            // when none is found. The name is then set either way, so a new asset can be found by
            // it on the next call.
            var asset = Object.FindObjectsOfType<T>().FirstOrDefault(a => a.name == name) ?? create();
            asset.name = name;
            return asset;
        }

        private static T WeaponType<T>(string name, string id, string rarity, int mods, AbstractWeaponModFactory[] statMods, AbstractWeaponModFactory[] effectMods, BaseWeaponStats stats, GameObject bullet) where T : WeaponTypeSpecification
        {
            // The description key is the id plus "_description"; for example, "ice_gun" gives
            // "ice_gun_description".
            var information = ScriptableObject.CreateInstance<WeaponInformation>()
                .Set("id", id)
                .Set("description", id + "_description")
                .Set("baseStats", stats)
                .Set("bulletPrefab", bullet)
                .Set("weaponIcon", RunBlankSprite());
            // Every type starts with an empty forcedModifiers array; only the anti matter gun
            // replaces it.
            var type = ScriptableObject.CreateInstance<T>()
                .Set("weaponType", information)
                .Set("rarity", WeaponRarity(rarity))
                .Set("numOfModifiers", mods)
                .Set("availableStatModifiers", WeaponModPool(statMods))
                .Set("availableEffectModifiers", WeaponModPool(effectMods))
                .Set("forcedModifiers", new WeaponModifierDefinition[0]);
            // The name is what lookups such as the armory's use, and the id becomes the GUID.
            type.name = name;
            type.__SetGUID(id);
            return type;
        }

        private static WeaponModifierDefinition[] WeaponModPool(AbstractWeaponModFactory[] factories)
        {
            // Each factory gets its own WeaponModifierDefinition, so an empty factory array gives
            // an empty pool.
            return factories.Select(f => new WeaponModifierDefinition { modFactory = f }).ToArray();
        }

        private static WeaponStatsModifierFactory WeaponStatMod(string name, string key, string format, WeaponBuffs buff, float min, float max)
        {
            // Stat mods always use "amount" as their single parameter and carry the buff they
            // change.
            return WeaponMod<WeaponStatsModifierFactory>(name, key, format, "amount", min, max).Set("buff", buff);
        }

        private static T WeaponMod<T>(string name, string key, string format, string parameter, float min, float max) where T : AbstractWeaponModFactory
        {
            // Only WeaponStatsModifierFactory counts as a stat mod; every other type is flagged as
            // an effect mod. For example, Damage gets "weapon_mods/damage",
            // "weapon_mods/damage_description" and "weapon_mods/percent", with amount ranging from
            // 0.1 to 0.3.
            var mod = ScriptableObject.CreateInstance<T>()
                .Set("icon", RunBlankSprite())
                .Set("isEffectMod", typeof(T) != typeof(WeaponStatsModifierFactory))
                .Set("nameKey", "weapon_mods/" + key)
                .Set("descriptionKey", "weapon_mods/" + key + "_description")
                .Set("numberFormatKey", "weapon_mods/" + format)
                .Set("modParameters", new[] { new WeaponModParameter { name = parameter, minValue = min, maxValue = max } });
            mod.name = name;
            // The key doubles as the factory's GUID.
            mod.__SetGUID(key);
            return mod;
        }

        private static T WeaponPart<T>(string name, Transform parent) where T : Component
        {
            var go = new GameObject(name);
            // Passing false keeps the new object's local position at zero under its parent.
            go.transform.SetParent(parent, false);
            return go.AddComponent<T>();
        }

        private static Image WeaponImage(string name, Transform parent)
        {
            return UI(name, parent, new Vector2(64f, 64f)).gameObject.AddComponent<Image>();
        }

        private static MissionPointer WeaponPointer(string name, Transform parent)
        {
            // Every pointer made here uses the same offset of 60 upward.
            return UI(name, parent, new Vector2(32f, 32f)).gameObject.AddComponent<MissionPointer>().Set("offset", new Vector3(0f, 60f, 0f));
        }

        private static GlyphDisplay WeaponGlyph(Transform parent)
        {
            var glyph = UI("Glyph", parent, new Vector2(24f, 24f));
            // The glyph component toggles its own 24 by 24 object.
            return glyph.gameObject.AddComponent<GlyphDisplay>().Set("glyphObject", glyph.gameObject);
        }

        // A weapon bubble: the weapon's name, picture, rarity, damage, level, mods and stat bars.
        private static T WeaponBubble<T>(string name, Transform parent, PanelTweenSetting tween) where T : AbstractInfoBubble
        {
            // The bubble is 320 by 420. Most of its fields live under Equipped, while Not Equipped
            // and Swap sit directly on the bubble.
            var rect = UI(name, parent, new Vector2(320f, 420f));
            rect.gameObject.AddComponent<CanvasGroup>();
            var equipped = UI("Equipped", rect, Vector2.zero);
            var flavour = UI("Flavour", equipped, Vector2.zero);
            var mods = UI("Mods", equipped, Vector2.zero);
            // PopupWeaponDisplay shares the object with the bubble component added at the end,
            // which is why T is added only after the display and stat bars exist.
            rect.gameObject.AddComponent<PopupWeaponDisplay>()
                .Set("equippedPanel", equipped.gameObject)
                .Set("notEquippedPanel", UI("Not Equipped", rect, Vector2.zero).gameObject)
                .Set("weaponNameField", Text("Name", equipped))
                .Set("weaponImageField", WeaponImage("Weapon", equipped))
                .Set("flavourTextObject", flavour.gameObject)
                .Set("flavourTextField", Text("Flavour Text", flavour))
                .Set("weaponDamagePerSecond", Text("Damage", equipped))
                .Set("bulletMultiplier", Text("Bullets", equipped))
                .Set("weaponLevelField", Text("Level", equipped))
                .Set("rarityIconFieldField", WeaponImage("Rarity", equipped))
                .Set("repairButton", UI("Repair", equipped, Vector2.zero).gameObject)
                .Set("repairCost", Text("Repair Cost", equipped))
                .Set("repairMessage", UI("Repair Message", equipped, Vector2.zero).gameObject)
                .Set("modificationsObject", mods.gameObject)
                .Set("modificationsContent", UI("Mod Lines", mods, Vector2.zero))
                .Set("modificationPrefab", EngineLoop.NewPrefab("Weapon Mod Line", typeof(RectTransform), typeof(TextMeshProUGUI)))
                .Set("modificationNumberColor", Color.yellow)
                .Set("bonusModificationTextColor", Color.cyan)
                .Set("bonusModificationNumberColor", Color.cyan)
                .Set("modTypesToIgnore", new WeaponBuffs[0])
                .Set("sellObject", UI("Sell", equipped, Vector2.zero).gameObject)
                .Set("brokenBadge", UI("Broken", equipped, Vector2.zero).gameObject)
                .Set("swapButton", UI("Swap", rect, Vector2.zero).gameObject)
                .Set("purchaseButton", UI("Purchase", equipped, Vector2.zero).gameObject)
                .Set("healButton", UI("Heal", equipped, Vector2.zero).gameObject)
                .Set("baseStatsSpacer", UI("Spacer", equipped, Vector2.zero).gameObject);
            var bars = UI("Stat Bars", equipped, Vector2.zero);
            // Each stat has one bar with its own maximum: range 10, attack speed 5, clip 30,
            // reload 2, pellets 12, explosion radius 5, attack radius 3, block chance 50.
            WeaponStatBar<RangeStatBar>(bars, 10f);
            WeaponStatBar<AttackSpeedStatBar>(bars, 5f);
            WeaponStatBar<ClipSizeStatBar>(bars, 30f);
            WeaponStatBar<ReloadStatBar>(bars, 2f);
            WeaponStatBar<PelletCountStatBar>(bars, 12f);
            WeaponStatBar<ExplosionRadiusStatBar>(bars, 5f);
            WeaponStatBar<AttackRadiusStartBar>(bars, 3f);
            WeaponStatBar<BlockChanceStatBar>(bars, 50f);
            return rect.gameObject.AddComponent<T>().Set("tweenSetting", tween);
        }

        private static void WeaponStatBar<T>(Transform parent, float max) where T : AbstractWeaponstatBar
        {
            // Each bar is named after its component type. It gets an identity curve from 0 to 1
            // and a fill the same 200 by 20 size as the bar.
            var bar = UI(typeof(T).Name, parent, new Vector2(200f, 20f));
            bar.gameObject.AddComponent<T>()
                .Set("curve", AnimationCurve.Linear(0f, 0f, 1f, 1f))
                .Set("barFill", UI("Fill", bar, new Vector2(200f, 20f)))
                .Set("textField", Text("Value", bar))
                .Set("maxValue", max);
        }

        // A cell of the weapon inventory grid.
        private static InventoryWeaponRepresentation WeaponCell()
        {
            // The cell prefab is 120 by 120 and has a Button, two 64 by 64 images, a level text
            // and the state marker objects.
            var root = (RectTransform)EngineLoop.NewPrefab("Inventory Weapon", typeof(RectTransform)).transform;
            root.sizeDelta = new Vector2(120f, 120f);
            Button("Button", root);
            return root.gameObject.AddComponent<InventoryWeaponRepresentation>()
                .Set("weaponImageField", WeaponImage("Weapon", root))
                .Set("rarityIconField", WeaponImage("Rarity", root))
                .Set("levelField", Text("Level", root))
                .Set("brokenObject", UI("Broken", root, Vector2.zero).gameObject)
                .Set("emptyObject", UI("Empty", root, Vector2.zero).gameObject)
                .Set("highlightObject", UI("Highlight", root, Vector2.zero).gameObject)
                .Set("newObject", UI("New", root, Vector2.zero).gameObject);
        }

        // A workshop slot: its custom weapon, the build / add-mod button and the level button.
        private static CustomWeaponSlot WorkshopSlot(Transform page, CustomWeaponDefinition type, Inventory weapons, int index)
        {
            // Each slot is named after its custom weapon type and is 300 by 400 on the weapons
            // page.
            var root = UI(type.name, page, new Vector2(300f, 400f));
            Button("Slot", root);
            // The Build button is the slot's slotButton, and its glyph, text and cost parts are
            // placed under it. The level button gets its own glyph and cost.
            var build = Button("Build Button", root);
            var level = Button("Level Button", root);
            // The index gives both the seed offset and the flip. For example, index 0 keeps the
            // bubble unflipped with seed offset 0, while index 2 flips it with seed offset 2.
            return root.gameObject.AddComponent<CustomWeaponSlot>()
                .Set("slotType", type)
                .Set("inventory", weapons)
                .Set("weaponImage", WeaponImage("Weapon", root))
                .Set("slotButton", build)
                .Set("slotButtonGlyph", WeaponGlyph(build.transform))
                .Set("slotButtonText", Text("Build Text", build.transform))
                .Set("slotCostContainer", UI("Build Cost", build.transform, Vector2.zero).gameObject)
                .Set("slotCostText", Text("Build Cost Text", build.transform))
                .Set("levelButton", level)
                .Set("levelButtonGlyph", WeaponGlyph(level.transform))
                .Set("levelButtonCost", Text("Level Cost", level.transform))
                .Set("nameText", Text("Name", root))
                .Set("descriptionText", Text("Description", root))
                .Set("levelText", Text("Level", root))
                .Set("tierTextContainer", UI("Tier", root, Vector2.zero).gameObject)
                .Set("tierText", Text("Tier Text", root))
                .Set("seedOffset", index)
                .Set("weaponBubblePivotLeft", UI("Bubble Left", root, Vector2.zero))
                .Set("weaponBubblePivotRight", UI("Bubble Right", root, Vector2.zero))
                .Set("flipWeaponBubble", index > 0)
                .Set("hammerAnimator", UI("Hammer", root, Vector2.zero).gameObject.AddComponent<Animator>());
        }

        private static WeaponModCard WeaponModCardPrefab()
        {
            // The card prefab is 250 by 350. Its Card child carries the tweened content and its
            // own CanvasGroup.
            var root = (RectTransform)EngineLoop.NewPrefab("Weapon Mod Card", typeof(RectTransform)).transform;
            root.sizeDelta = new Vector2(250f, 350f);
            Button("Button", root);
            var card = UI("Card", root, new Vector2(250f, 350f));
            // Card Start sits 400 units below the root and is found again by name just below, so
            // the name must stay the same as in the root.Find call.
            UI("Card Start", root, Vector2.zero).localPosition = new Vector3(0f, -400f, 0f);
            return root.gameObject.AddComponent<WeaponModCard>()
                .Set("tweenTransform", card)
                .Set("tweenStartPosition", root.Find("Card Start"))
                .Set("maxOffsetReference", UI("Card Offset", root, Vector2.zero))
                .Set("canvasGroup", card.gameObject.AddComponent<CanvasGroup>())
                .Set("cardPositionDuration", 0.3f)
                .Set("cardPositionEase", Ease.OutBack)
                .Set("cardAlphaDuration", 0.2f)
                .Set("cardAlphaEase", Ease.Linear)
                .Set("missionTitleField", Text("Title", card))
                .Set("missionImageField", WeaponImage("Picture", card))
                .Set("descriptionField", Text("Description", card))
                .Set("backgroundField", WeaponImage("Background", card));
        }
    }
}
