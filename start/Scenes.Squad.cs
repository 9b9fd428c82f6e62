/*
 * Builds the squad for the Game scene and the skins page and code panel for the main menu.
 * GameSquad fills the screen canvas and scene objects, and it waits for the scene to load before
 * adding wander points to the map's tiles. The other methods build prefabs and lists: the
 * survivor's parts, its portrait, the character bubble, the skins and the leader boosts. The
 * weapon inventory from WeaponInventory() is handed to both the portraits and each survivor.
 * Skins, boosts, health colors and badges come through ProjectAsset or the save's Skins, so every
 * call and every scene gets the same assets by name.
 */
using System.Linq;
using TMPro;
using UnityEngine;
using UnityEngine.Rendering.Universal;
using UnityEngine.UI;

namespace Start
{
    public static partial class Scenes
    {
        // The squad of the Game scene: the executers that update the survivors and their paths and the
        // registry of their targets, the survivors' portraits with health, level and leader badge,
        // the survivor upgrader, the leader with the leader boosts, the player's steering of the
        // survivors (the pointer, the regroup after it, the gamepad's portrait selection), the
        // tombstones of the dead, the level-up bubble, and the wander points of the map's tiles.
        static partial void GameSquad(GameObject camera, RectTransform canvas)
        {
            // One weapon inventory serves the portrait prefab here and SquadSurvivor's weapon
            // destruction, so both see the same weapons.
            var weapons = WeaponInventory();
            // Only the character panel uses this tween; the level-up bubble builds its own with
            // the same values.
            var tween = PanelTween(0.2f, 0.2f);

            var root = UI("Squad", canvas, new Vector2(1920f, 1080f));
            var portraits = UI("Character Panel", root, new Vector2(600f, 120f));
            // The portrait prefab is built once and given to the panel as its item template.
            // "Portraits" is the content object the panel fills.
            portraits.gameObject.AddComponent<CharacterPanel>()
                .Set("tweenSetting", tween)
                .Set("itemPrefab", SquadPortrait(weapons))
                .Set("content", UI("Portraits", portraits, Vector2.zero));
            UI("Survivor Upgrader", root, new Vector2(200f, 60f)).gameObject.AddComponent<SurvivorUpgrader>();
            // A new filter each time, with the same input and specialization list pairing as the
            // "Unlocked Modifiers" filter of ChallengeModifiers. Its input is the run database
            // built from SquadLeaderBoosts.
            new GameObject("Leader Manager").AddComponent<LeaderManager>().Set("filteredBuffList", ScriptableObject.CreateInstance<UnlockedScriptableObjectFilter>()
                .Set("input", RunDatabase<LeaderBoostEffectList>(SquadLeaderBoosts())).Set("runSpecializationList", Specializations()));
            // The weapons part must already have built "Weapons/Character Info Bubble" under the
            // canvas. Transform.Find returns null otherwise, and SquadCharacterDisplay then fails
            // on it.
            SquadCharacterDisplay(canvas.Find("Weapons/Character Info Bubble"));

            // The three scene-wide systems share one object: the survivors' executer, the path
            // executer and the target registry.
            var executers = new GameObject("Executers");
            executers.AddComponent<CharacterExecuter>();
            executers.AddComponent<AIPathDDExecuter>();
            executers.AddComponent<CharacterTargetRegistry>();
            var regroup = new GameObject("Squad Regroup").AddComponent<SquadRegroupTactic>();
            // The clicker casts from the scene camera, which must carry a Camera component. The
            // player target below reads its clicks.
            var clicker = new GameObject("World Mouse Clicker").AddComponent<WorldMouseClicker>().Set("cam", camera.GetComponent<Camera>());
            // Both gamepad pointers are blank sprites. A press must be held 0.2 seconds before it
            // counts.
            new GameObject("Player Target").AddComponent<ShootAtPlayerTarget>()
                .Set("worldMouseClicker", clicker)
                .Set("controllerMovementPointer", RunBlankSprite())
                .Set("controllerAttackPointer", RunBlankSprite())
                .Set("requiredHoldTime", 0.2f);
            new GameObject("Controller Character Selector").AddComponent<GameplayControllerCharacterSelector>().Set("pauseWhenActive", true);
            // The mask has only the survivors' layer bit set. If SquadLayer returns 8, the mask is
            // 1 << 8 = 256.
            new GameObject("Health Bar Hover").AddComponent<HealthBarHoverDetector>().Set("playerLayerMask", (LayerMask)(1 << SquadLayer()));

            // The tombstone prefab holds only a SpriteRenderer.
            new GameObject("Tombstones").AddComponent<TombstoneSpawner>().Set("tombstonePrefab", EngineLoop.NewPrefab("Tombstone", typeof(SpriteRenderer)));
            // The world-space bubble over a survivor that levels up, counting its level-ups in a row.
            var levelUp = UI("Level Up Bubble", null, new Vector2(40f, 20f));
            // The bubble has no parent, so it is its own root and not part of the screen canvas.
            // The Canvas and CanvasGroup let it draw and fade in the world.
            levelUp.gameObject.AddComponent<Canvas>();
            levelUp.gameObject.AddComponent<CanvasGroup>();
            Text("Level Up", levelUp).text = "Level up!";
            // The "Multiplier" text is kept apart from the fixed "Level up!" text so the bubble
            // can rewrite it.
            var bubble = levelUp.gameObject.AddComponent<LevelUpBubble>()
                .Set("tweenSetting", PanelTween(0.2f, 0.2f))
                .Set("multiplierField", Text("Multiplier", levelUp));
            // The feedback object reaches the bubble through this field alone, since the bubble
            // has no parent.
            new GameObject("Level Up Feedback").AddComponent<LevelUpWorldSpaceFeedback>().Set("bubble", bubble);

            // The map's tiles carry the points idle survivors wander between, in the middle clear of
            // the houses and hazards, none on the border ring.
            RunOnLoaded(() =>
            {
                // The tiles of every bank are gathered into one sequence. These are the
                // generator's settings, not the tiles placed on the map.
                var tiles = Object.FindObjectOfType<global::TileMapGenerator>().Settings.tileBank.SelectMany(b => b.Tiles);
                // Tiles that already hold a WanderPoint, even on an inactive child, are skipped. A
                // second load therefore adds no second point.
                foreach (var tile in tiles.Where(t => t.GetComponentInChildren<WanderPoint>(true) == null))
                {
                    // SetParent with false keeps the new point's local values, so the position
                    // below is measured in the tile's own space.
                    var point = new GameObject("Wander Point").transform;
                    point.SetParent(tile.transform, false);
                    point.localPosition = new Vector3(5f, 5f, 0f);
                    point.gameObject.AddComponent<WanderPoint>();
                    point.gameObject.AddComponent<DestroyOutsideOfPlayableArea>();
                }
            });
        }

        // The main menu's survivors: the encyclopedia's skins page, whose last slot opens the code
        // panel, where a typed code unlocks its skin and makes it the next run's first survivor.
        static partial void MainMenuSquad(GameObject camera, RectTransform canvas)
        {
            var tween = PanelTween(0.2f, 0.2f);
            // RunPersistency builds the save first, so the Skins asset exists here. One skins list
            // feeds both the encyclopedia page and the code panel's lookup.
            var skins = RunPersistency().Skins;
            // The canvas must already hold "Encyclopedia Book" with an EncyclopediaPanel on it.
            var book = canvas.Find("Encyclopedia Book").GetComponent<EncyclopediaPanel>();
            book.Categories.Add(EncyclopediaCategory("encyclopedia/survivors", skins, new Vector2Int(8, 5)));

            // The prefab is made with a RectTransform, so the cast holds.
            var addCode = (RectTransform)EngineLoop.NewPrefab("Add Skin Code", typeof(RectTransform)).transform;
            Button("Button", addCode);
            addCode.gameObject.AddComponent<AddSkinCodeButton>().Set("HighLightObject", UI("Highlight", addCode, Vector2.zero).gameObject);
            book.Set("AddSkinCodePrefab", addCode.gameObject);

            // Panel holds the window built by MenuPanel, and the code finds it by its name.
            var panel = MenuPanel<CodeEntryPanel>("Code Entry Panel", canvas, tween);
            var window = panel.transform.Find("Panel");
            var confirm = MenuButton(window, "Confirm Code");
            var cancel = MenuButton(window, "Cancel Code");
            // "Skin Unlocks" is found by name, so it is the same asset SaveGame lists among its
            // sub-persisters. An unlock made here lands in the save.
            panel.Set("skinLookup", skins)
                .Set("encyclopediaPersistency", Encyclopedia())
                .Set("characterPersistency", ProjectAsset<CharacterSkinUnlockPersistency>("Skin Unlocks"))
                .Set("contextField", Text("Context", window))
                .Set("successColor", Color.green)
                .Set("failColor", Color.red)
                .Set("inputField", UI("Code", window, new Vector2(400f, 60f)).gameObject.AddComponent<TMP_InputField>());
            // The listeners call the panel's own handlers, so confirm and cancel act only on this
            // panel.
            confirm.onClick.AddListener(panel.HandleConfirm);
            cancel.onClick.AddListener(panel.HandleCancel);
        }

        // The survivor prefab's parts for the squad: its body and layer, the target handlers
        // (fight, wander) with the auto-fight and its pushing apart when stuck on another survivor,
        // the weapon with its muzzle, the melee swing, the line to its target, its rank, the leader
        // badge, the emotes, and its health bar.
        private static void SquadSurvivor(GameObject survivor, Inventory weapons)
        {
            // The first call of SquadLayer may name a free layer. Later calls return that layer.
            survivor.layer = SquadLayer();
            var enemies = (LayerMask)(1 << LayerMask.NameToLayer("EnemyUnit"));
            survivor.AddComponent<CircleCollider2D>().radius = 0.3f;
            survivor.AddComponent<EntityBuffs>();
            survivor.AddComponent<AudioSource>();
            // Bit 0 is Unity's Default layer, so survivors target the Default layer and EnemyUnit.
            survivor.GetComponent<CharacterBehaviour>().Set("targetLayers", (LayerMask)(1 | enemies.value));
            // The prefab must already have a CharacterBehaviour and a child named "Sprite", or
            // these lines fail on null.
            survivor.transform.Find("Sprite").gameObject.AddComponent<MovementAnimation>();

            // Holder, weapon and muzzle are nested so each moves with its parent.
            // CharacterToEnemyFacing receives all three below.
            var holder = SquadPart("Weapon Holder", survivor.transform);
            var weapon = SquadPart("Weapon", holder);
            var muzzle = SquadPart("Muzzle", weapon);
            muzzle.gameObject.AddComponent<ParticleSystem>();
            var light = SquadPart("Muzzle Light", survivor.transform).gameObject.AddComponent<AnimateLightRadius>();
            var melee = SquadPart("Melee", survivor.transform).gameObject.AddComponent<MeleeAttackRepresentation>();
            SquadPart("Slash", melee.transform).gameObject.AddComponent<ParticleSystem>();
            SquadPart("Line To Target", survivor.transform).gameObject.AddComponent<LineToTarget>();

            survivor.AddComponent<FightHandler>()
                .Set("muzzleTransform", muzzle)
                .Set("sightCheckLayerMask", (LayerMask)(enemies.value | 1 << MapObstacleLayer()));
            survivor.AddComponent<WanderHandler>();
            // The muzzle flash is read back from the ParticleSystem added to the muzzle above, so
            // that addition must come first.
            survivor.AddComponent<AttackExecuter>()
                .Set("muzzleFlash", muzzle.GetComponent<ParticleSystem>())
                .Set("muzzleLight", light);
            survivor.AddComponent<AutoFightController>().Set("targetLayer", enemies);
            survivor.AddComponent<DecolideRigidbodies>().Set("threshold", 1f);
            survivor.AddComponent<CharacterToEnemyFacing>()
                .Set("baseCharacterRenderer", survivor.GetComponent<SpriteRenderer>())
                .Set("overlayRenderer", survivor.transform.Find("Sprite").GetComponent<SpriteRenderer>())
                .Set("weaponHolderTransform", holder)
                .Set("weaponTransform", weapon)
                .Set("muzzleTransform", muzzle);
            // The same inventory as the portraits, passed in by the caller.
            survivor.AddComponent<DestroyInventoryWeaponOnDeath>().Set("weaponInventory", weapons);

            // The rank's skin lookup is a new signature filter over the saved skins, paired with
            // the specialization list the way the Challenge Modifiers filter is.
            var rank = SquadPart("Rank", survivor.transform).gameObject.AddComponent<CharacterRank>()
                .Set("skinLookup", ScriptableObject.CreateInstance<RunSpecializationSignatureFilter>()
                    .Set("input", RunPersistency().Skins)
                    .Set("runSpecializationList", Specializations()))
                .Set("levelUpSound", Sound("Level Up"))
                .Set("mask", enemies);
            // The particle system sits on the rank's own object. It is added after the rank exists
            // so the field can point at it.
            rank.Set("particle", rank.gameObject.AddComponent<ParticleSystem>());
            // AddComponent returns the SpriteRenderer, and its gameObject takes the LeaderBadge.
            // The renderer and the badge share one object.
            SquadPart("Leader Badge", survivor.transform).gameObject.AddComponent<SpriteRenderer>().gameObject.AddComponent<LeaderBadge>();
            var emote = SquadPart("Emote", survivor.transform).gameObject.AddComponent<SpriteRenderer>();
            // Each of the four emotes maps to a blank sprite.
            survivor.AddComponent<EmoteController>()
                .Set("emoteRenderer", emote)
                .Set("emotes", new[] { Emote.Apple, Emote.Happy, Emote.Sad, Emote.Rip }.Select(e => new EmoteMapping { emoteKey = e, sprite = RunBlankSprite() }).ToArray());

            // The health bar is a UI child one unit above the survivor with its own Canvas, so it
            // follows the survivor.
            var bar = UI("Health Bar", survivor.transform, new Vector2(40f, 4f));
            bar.localPosition = new Vector3(0f, 1f, 0f);
            bar.gameObject.AddComponent<Canvas>();
            var text = Text("Health", bar);
            // The bar gets the text's object to show or hide, not the text itself.
            bar.gameObject.AddComponent<SurvivorHealthBar>().Set("textObject", text.gameObject).Set("tweenDuration", 0.2f);
            survivor.AddComponent<CharacterOnScreenInformation>()
                .Set("panel", bar.gameObject.AddComponent<Image>())
                .Set("text", text)
                .Set("healthThresholdGroup", SquadHealthColors());
        }

        // The survivors' looks: two to start with, each with its skill, and a special one a code
        // unlocks. A project asset: the run's save names the skins.
        private static ScriptableObject[] SquadSkins()
        {
            // Each skill is a new instance every call. Callers see them only through the skins
            // that hold them.
            var sharpshooter = ScriptableObject.CreateInstance<WeaponDamageSkill>()
                .Set("skillId", "sharpshooter").Set("skillName", "survivor_skills/sharpshooter")
                .Set("skillBaseValue", 5f).Set("skillPerLevelValue", 5f).Set("skillDescription", "survivor_skills/sharpshooter_description");
            var runner = ScriptableObject.CreateInstance<RunnerSkill>()
                .Set("runningSpeedModifier", 1.25f).Set("skillBaseValue", 25f)
                .Set("skillId", "runner").Set("skillName", "survivor_skills/runner").Set("skillDescription", "survivor_skills/runner_description");
            // The code skin shares the runner skill object with survivor_b, so a change to that
            // skill affects both.
            var special = RunSkin("survivor_code").Set("skill", runner).Set("isSpecialSkin", true).Set("selectableForStart", true).Set("unlockCode", "BRAINS");
            return new ScriptableObject[]
            {
                RunSkin("survivor_a").Set("skill", sharpshooter).Set("selectableForStart", true),
                RunSkin("survivor_b").Set("skill", runner).Set("selectableForStart", true),
                special
            };
        }

        // The leader's boosts: more maximum health and a quarter more damage with ranged weapons, and
        // those the run's paths have unlocked.
        private static ScriptableObject[] SquadLeaderBoosts()
        {
            // The two fixed boosts come first and the path's unlocks follow. Every entry is a
            // ProjectAsset, so repeated calls return the same assets by name inside a new array.
            return new ScriptableObject[]
            {
                ProjectAsset<LeaderMaxHPModifier>("Leader Health", b => b.Set("amount", 50).Set("name", "leader/health").Set("description", "leader/health_description")),
                ProjectAsset<LeaderBuffBoostEffect>("Leader Aim", b => b
                    .Set("buffs", new[] { new BuffDefinition { type = BuffType.RangedAttackBoni, amount = 0.25f } })
                    .Set("name", "leader/aim").Set("description", "leader/aim_description"))
            }.Concat(SquadLeaderUnlocks()).ToArray();
        }

        // The leader's boosts that the survivor path unlocks with its levels: parts dropped now and
        // then, a heal for each kill and each part picked up, parts in its sack at each wave start,
        // and at the first wave a better pistol.
        public static ScriptableObject[] SquadLeaderUnlocks()
        {
            // Three of the five boosts refer to the same Parts pickup prefab from LootPickups.
            return new ScriptableObject[]
            {
                ProjectAsset<LeaderDropEnergy>("Leader Drops", b => b.Set("prefab", new[] { LootPickups().Parts }).Set("timeBetweenDrops", 20f)
                    .Set("name", "leader/drops").Set("description", "leader/drops_description")),
                ProjectAsset<LeaderHealOnKill>("Leader Kill Heal", b => b.Set("amount", 2).Set("name", "leader/kill_heal").Set("description", "leader/kill_heal_description")),
                ProjectAsset<LeaderHealOnPartPickup>("Leader Part Heal", b => b.Set("amount", 3).Set("prefabToCheck", LootPickups().Parts)
                    .Set("name", "leader/part_heal").Set("description", "leader/part_heal_description")),
                ProjectAsset<LeaderStartScrap>("Leader Start Parts", b => b.Set("amount", 1).Set("prefab", LootPickups().Parts)
                    .Set("name", "leader/start_parts").Set("description", "leader/start_parts_description")),
                ProjectAsset<LeaderStartWeaponUpgrade>("Leader Weapon", b => b.Set("weapon", Pistol()).Set("weaponInventory", WeaponInventory())
                    .Set("name", "leader/weapon").Set("description", "leader/weapon_description"))
            };
        }

        // A survivor's portrait: its skin, health color, experience bar, level badge, over-level,
        // leader badge, heal button, and the weapon it holds.
        private static CharacterPortrait SquadPortrait(Inventory weapons)
        {
            // The portrait prefab is created with a RectTransform, so the cast holds. Its size is
            // 100 by 120.
            var root = (RectTransform)EngineLoop.NewPrefab("Character Portrait", typeof(RectTransform)).transform;
            root.sizeDelta = new Vector2(100f, 120f);
            Button("Button", root);
            var weapon = UI("Weapon", root, new Vector2(60f, 60f));
            // The weapon image, background, canvas group and rarity icon all sit on the "Weapon"
            // child, so they show and fade together.
            var portrait = root.gameObject.AddComponent<CharacterPortrait>()
                .Set("characterField", WeaponImage("Character", root))
                .Set("gameplayButton", Button("Zoom", root).gameObject)
                .Set("characterBubblePivot", UI("Character Bubble Pivot", root, Vector2.zero))
                .Set("characterExpObject", UI("Experience", root, Vector2.zero).gameObject)
                .Set("characterExpBar", WeaponImage("Experience Bar", root))
                .Set("HealthImageField", WeaponImage("Health", root))
                .Set("DeadOverlay", UI("Dead", root, Vector2.zero).gameObject)
                .Set("healthThresholdGroup", SquadHealthColors())
                .Set("deadColor", Color.gray)
                .Set("healedIcon", WeaponImage("Healed", root))
                .Set("characterLevelBadge", WeaponImage("Level Badge", root))
                .Set("characterLevelText", Text("Level", root))
                .Set("characterOverLevelText", Text("Over Level", root))
                .Set("badgesList", ProjectAsset<CharacterBadgesList>("Level Badges", b => b.Set("badges", new[]
                {
                    new CharacterBadgesList.LevelBadge { minimumLevel = 0, badge = RunBlankSprite(), textColor = Color.white },
                    new CharacterBadgesList.LevelBadge { minimumLevel = 5, badge = RunBlankSprite(), textColor = Color.yellow }
                })))
                .Set("weaponInventory", weapons)
                .Set("weaponImageField", WeaponImage("Weapon Image", weapon))
                .Set("weaponBackgroundField", weapon.gameObject.AddComponent<Image>())
                .Set("weaponCanvasGroup", weapon.gameObject.AddComponent<CanvasGroup>())
                .Set("weaponBubblePivot", UI("Weapon Bubble Pivot", root, Vector2.zero))
                .Set("noWeaponBackgroundSprite", new Sprite())
                .Set("rarityIconFieldField", WeaponImage("Weapon Rarity", weapon))
                .Set("weaponShowDuration", 0.2f);
            // bubbleAnchorPoint is set directly as a field, not through Set.
            portrait.bubbleAnchorPoint = UI("Bubble Anchor", root, Vector2.zero);
            WeaponImage("Leader Badge", root).gameObject.AddComponent<LeaderBadge>().Set("treatAsPortrait", true);
            var heal = Button("Heal Button", root);
            // Set returns the new PortraitHealButton. The click listener therefore calls Heal on
            // the component on the heal button's own object.
            heal.onClick.AddListener(heal.gameObject.AddComponent<PortraitHealButton>().Set("readyIndicator", UI("Ready", root, Vector2.zero).gameObject).Heal);
            return portrait;
        }

        // The survivor half of the character bubble: name, picture, level and skill, experience,
        // the upgrade cost in the base, and the leader's boosts.
        private static void SquadCharacterDisplay(Transform bubble)
        {
            // The upgrade and leader containers are children of the panel. Their parts hide and
            // show with it.
            var panel = UI("Character", bubble, new Vector2(320f, 200f));
            var upgrade = UI("Upgrade", panel, Vector2.zero);
            var leader = UI("Leader Boosts", panel, Vector2.zero);
            bubble.gameObject.AddComponent<PopupCharacterDisplay>()
                .Set("CharacterInfoPanel", panel.gameObject)
                .Set("nameField", Text("Name", panel))
                .Set("imageField", WeaponImage("Picture", panel))
                .Set("classNameField", Text("Class", panel))
                .Set("traitDescription", Text("Trait", panel))
                .Set("expBar", WeaponImage("Experience", panel))
                .Set("UpgradeButton", upgrade.gameObject)
                .Set("UpgradeCost", Text("Cost", upgrade))
                .Set("upgradeWithFoodIcon", UI("Food", upgrade, Vector2.zero).gameObject)
                .Set("upgradeWithPartsIcon", UI("Parts", upgrade, Vector2.zero).gameObject)
                .Set("leaderBadge", UI("Leader", panel, Vector2.zero).gameObject)
                .Set("leaderBuffContainer", leader)
                .Set("leaderBuffPrefab", EngineLoop.NewPrefab("Leader Boost Line", typeof(RectTransform), typeof(TextMeshProUGUI)).GetComponent<TextMeshProUGUI>());
        }

        // What takes a survivor to a point: it fades out, appears there and the squad regroups there.
        private static GameObject SquadTeleporter()
        {
            // The teleporter prefab's delay is one second, and it triggers the regroup after it.
            var teleporter = EngineLoop.NewPrefab("Teleporter", typeof(CharacterTeleporter));
            teleporter.GetComponent<CharacterTeleporter>().Set("teleportDelay", 1f).Set("activateRegroup", true);
            return teleporter;
        }

        private static HealthThresholdGroup SquadHealthColors()
        {
            // The two thresholds run from the higher percentage to the lower: green at 0.5, red at
            // 0.
            return ProjectAsset<HealthThresholdGroup>("Health Colors", g => g.Set("healthColors", new[]
            {
                new HealthColorThreshhold { percentage = 0.5f, color = Color.green },
                new HealthColorThreshhold { percentage = 0f, color = Color.red }
            }));
        }

        // Survivors are on their own layer, which sight checks and the health bar hover look for.
        private static int SquadLayer()
        {
            // NameToLayer returns -1 when no layer has that name.
            if (LayerMask.NameToLayer("PlayerUnit") < 0)
            {
                // Enumerable.Range(8, 24) covers layers 8 to 31. The first one with an empty name
                // becomes "PlayerUnit". First throws if none of them is free.
                LayerMask.SetLayerName(Enumerable.Range(8, 24).First(l => LayerMask.LayerToName(l) == ""), "PlayerUnit");
            }
            // The name is read again, so this returns the existing layer or the one just named.
            return LayerMask.NameToLayer("PlayerUnit");
        }

        /// <summary>
        /// SetParent with false gives the new part the parent's position, rotation and scale.
        /// </summary>
        private static Transform SquadPart(string name, Transform parent)
        {
            var part = new GameObject(name).transform;
            part.SetParent(parent, false);
            return part;
        }
    }
}
