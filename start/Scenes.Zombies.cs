/*
 * Builds the zombie side of the Game scene in code. GameZombies makes the managers, spawners,
 * spawn points, caged zombie, threat pop-up and roaming zombies, and the helpers below turn
 * project assets into configured zombie types with prefabs made at runtime. Zombie is the hub: it
 * fills a ZombieType from a stats table, builds its prefab and hands that prefab to ZombieKind for
 * the components of each kind. It returns early for a type that already has a prefab, so the
 * tiers, the boss event and the burger boss's minions can all ask for the same id. Work that needs
 * the generated map is deferred to RunOnLoaded callbacks, and DismissThreatBubble reaches the
 * pop-up from ZombieThreatBubble through the bubble's clickableButton field.
 */
using System.Linq;
using MapGeneration;
using Pathfinding;
using UnityEngine;
using UnityEngine.UI;

namespace Start
{
    public static partial class Scenes
    {
        // The zombies of the Game scene: the threat manager, the kill and spawn observers, the
        // normal spawner with its day, night and final wave progressions and the initial zombies,
        // the special spawner of the types the threat has unlocked, the spawn points at the corners
        // of the playable map, the zombies lurking at the map's tiles, the boss event, and the
        // threat pop-up with the new types.
        static partial void GameZombies(GameObject camera, RectTransform canvas)
        {
            // One object carries the threat manager and both observers, and the available-zombie
            // manager is added to it below; the special spawner reads that manager.
            var zombies = new GameObject("Zombies");
            zombies.AddComponent<ZombieThreatManager>();
            zombies.AddComponent<KillObserver>();
            zombies.AddComponent<EnemySpawnObserver>();

            // The three common types are built before anything needs them: the tier entries, the
            // progressions, the skin change and the caged zombie all take these references.
            var walker = Zombie("walker");
            var runner = Zombie("runner");
            var gasZombie = Zombie("gas_zombie");
            // Called for its side effect: it builds the four boss types with their prefabs and
            // fills the boss event asset; the returned event is not kept here.
            ZombieBoss();
            // Tier 1 opens at threat iteration 0 and Tier 2 at iteration 2; the gas zombie is
            // listed in both tiers.
            var available = zombies.AddComponent<AvailableZombieManager>()
                .Set("zombiesForTiers", new[]
                {
                    new AvailableZombieManager.ZombieTierEntry { requiredThreatIteration = 0, zombieTier = ZombieTier("Tier 1", runner, gasZombie) },
                    new AvailableZombieManager.ZombieTierEntry { requiredThreatIteration = 2, zombieTier = ZombieTier("Tier 2", gasZombie,
                        Zombie("lightning_zombie"), Zombie("ghost_zombie"), Zombie("rage_zombie"), Zombie("thief_zombie"), Zombie("tongue_zombie")) }
                })
                .Set("amountForIterations", 1);

            // The spawn points sit at the corners of the playable area, which follows the map.
            var corners = new[] { Vector2.zero, Vector2.right, Vector2.up, Vector2.one };
            // Four empty UI objects, one per corner, are made now so both spawners can be handed
            // the array at once; they have no parent or place until the map is loaded.
            var points = corners.Select(corner => (Transform)new GameObject("Zombie Spawn", typeof(RectTransform)).transform).ToArray();
            RunOnLoaded(() =>
            {
                // playableArea is read by field name from the map generation coordinator, so it
                // can only be read once generation has run; that is why this step is deferred.
                var area = (RectTransform)Fields.Get(MapGenerationCoordinator.Instance, "playableArea");
                for (var i = 0; i < points.Length; i++)
                {
                    var point = (RectTransform)points[i];
                    point.SetParent(area, false);
                    // Setting anchorMin and anchorMax to the same corner pins the point to that
                    // corner of the area, however large the area turns out.
                    point.anchorMin = point.anchorMax = corners[i];
                    // Each point sits three units inward from its corner on both axes: corner
                    // (0,0) gives (1,1)*3 = (3,3), corner (1,0) gives (-1,1)*3 = (-3,3), and
                    // corner (1,1) gives (-3,-3).
                    point.anchoredPosition = Vector2.Scale(Vector2.one - corners[i] * 2f, new Vector2(3f, 3f));
                }
                // The initial spawner is found by lookup because it is created further down in
                // this method; by the time this callback runs, it exists.
                Object.FindObjectOfType<InitialZombieSpawner>().Set("map", area);
            });

            // One progression asset is shared by both spawners; each of its stages is keyed by the
            // threat iteration it requires.
            var progression = ScriptableObject.CreateInstance<ZombieProgressions>();
            progression.ProgressionDefinition = new[]
            {
                ZombieStage(0, new ZombieSpawn { ZombieType = walker, SpawnWeight = 3 }),
                ZombieStage(1, new ZombieSpawn { ZombieType = runner, SpawnWeight = 1 })
            };
            // In the single night stage, runners carry weight 2 against the walkers' 1.
            progression.NightProgressionDefinition = new[] { ZombieStage(0, new ZombieSpawn { ZombieType = runner, SpawnWeight = 2 }, new ZombieSpawn { ZombieType = walker, SpawnWeight = 1 }) };
            progression.FinalWaveProgressionDefinition = new[] { ZombieStage(0, new ZombieSpawn { ZombieType = runner, SpawnWeight = 1 }) };
            // The normal spawner gets amount 2, maxEnemies 12 and a frequency range of 6 to 14;
            // the special spawner below uses 1, 2 and 20 to 30.
            var normal = new GameObject("Normal Zombie Spawner").AddComponent<ProgressBasedZombieSpawner>()
                .Set("zombieProgression", progression)
                .Set("spawnPoints", points)
                .Set("amount", 2)
                .Set("maxEnemies", 12)
                .Set("minSpawnFrequency", 6f)
                .Set("maxSpawnFrequency", 14f);
            // Both initial spawners sit on the normal spawner's object and spawn through it: 4
            // zombies kept clear of an 8-unit radius around the truck's spawn, plus 3 lurking
            // ones.
            normal.gameObject.AddComponent<InitialZombieSpawner>()
                .Set("spawner", normal)
                .Set("numberOfZombies", 4)
                .Set("freeRadiusAroundTruckSpawn", 8f);
            normal.gameObject.AddComponent<InitialLurkingZombieSpawner>()
                .Set("spawner", normal)
                .Set("numberOfZombies", 3);
            // The walker's skins gain a blank sprite, applied through the normal spawner.
            normal.gameObject.AddComponent<ZombieSpawnerSkinChange>().Set("skinsToAdd", new[] { RunBlankSprite() }).Set("zombieSpawner", normal).Set("zombieType", walker);
            // This spawner uses the same progression and spawn points as the normal one but also
            // has availableZombies set, so the types unlocked by the tiers are reached from here.
            var special = new GameObject("Special Zombie Spawner").AddComponent<ProgressBasedZombieSpawner>()
                .Set("zombieProgression", progression)
                .Set("availableZombies", available)
                .Set("spawnPoints", points)
                .Set("amount", 1)
                .Set("maxEnemies", 2)
                .Set("minSpawnFrequency", 20f)
                .Set("maxSpawnFrequency", 30f);
            // Two minutes into the scene the special spawner sends its zombies two at a time.
            special.gameObject.AddComponent<DelayedSpawnerActivator>().Set("delay", 120f).Set("spawner", special).Set("targetAmount", 2);

            // The caged zombie at the base shows one of the special types the threat has brought.
            var caged = new GameObject("Caged Zombie", typeof(SpriteRenderer), typeof(Animator));
            // A fixed world position at the base.
            caged.transform.position = new Vector3(-6f, 18f, 0f);
            // normalZombieSprites offers the walker and runner icons; the only animator mapping is
            // the runner's, and it points to a new empty controller.
            caged.AddComponent<RandomZombieFromThreatLevel>()
                .Set("spriteRenderer", caged.GetComponent<SpriteRenderer>()).Set("animator", caged.GetComponent<Animator>())
                .Set("normalZombieSprites", new[] { walker.Icon, runner.Icon })
                .Set("mappings", new[] { new RandomZombieFromThreatLevel.ZombieAnimatorMapping { zombieType = runner, controller = new RuntimeAnimatorController() } });

            // The pop-up is built on a canvas of its own, not on the scene canvas passed in.
            ZombieThreatBubble();

            // A zombie roams the map from the middle of each tile whose road leads up, the way the
            // truck comes in; the arriving truck runs over one that is still in its way.
            RunOnLoaded(() =>
            {
                // Tiles are gathered from every bank of the generator's tile settings and kept
                // only if they have a child named Road Up; a tile without one gets no roamer.
                foreach (var tile in Object.FindObjectOfType<global::TileMapGenerator>().Settings.tileBank.SelectMany(b => b.Tiles).Where(t => t.transform.Find("Road Up") != null))
                {
                    // Every roamer gets 1 health and the DestroyOutsideOfPlayableArea component,
                    // and RoamingZombie rewrites the shared wandering_zombie type on each call.
                    RoamingZombie<WanderingZombie>("wandering_zombie", 1f, MapPiece("Wandering Zombie", tile.transform, new Vector2(5f, 5f),
                        typeof(SpriteRenderer), typeof(CircleCollider2D), typeof(Seeker), typeof(AIPathDD), typeof(WanderingZombie), typeof(DestroyOutsideOfPlayableArea)));
                }
            });
        }

        // What the player does when the threat pop-up has paused the game: waits for its continue
        // button and clicks it.
        public static void DismissThreatBubble()
        {
            // clickableButton is read from the bubble by field name; passing true to
            // FindObjectOfType also finds the bubble while its object is inactive.
            var button = (GameObject)Fields.Get(Object.FindObjectOfType<ZombieStrengthenInfoBubble>(true), "clickableButton");
            // The loop runs until the button is active in the hierarchy, with 10 passed to
            // RunUntil as its limit; clicking sooner would reach an inactive button.
            EngineLoop.RunUntil(() => button.activeInHierarchy, 10f);
            Click(button);
        }

        // A zombie type with its stats, looks, gore and prefab: a project asset, as the
        // encyclopedia lists the types.
        public static ZombieType Zombie(string id)
        {
            // The asset is looked up by id; one that already has leveled prefabs was finished by
            // an earlier call and is returned unchanged.
            var type = ProjectAsset<ZombieType>(id);
            if (type.LeveledPrefabs.Length > 0)
            {
                return type;
            }
            // Indexing this table with an id it lacks throws KeyNotFoundException, so only these
            // twelve ids can be built here; roaming and limb types go through RoamingZombie
            // instead.
            var stats = new System.Collections.Generic.Dictionary<string, float[]>
            {
                // health, speed, melee range, damage, attacks per second
                ["walker"] = new[] { 20f, 1f, 0.8f, 2f, 1f },
                ["runner"] = new[] { 12f, 2f, 0.8f, 1f, 1.5f },
                ["gas_zombie"] = new[] { 25f, 0.8f, 0.8f, 2f, 1f },
                ["butcher"] = new[] { 150f, 0.9f, 1f, 5f, 0.8f },
                ["lightning_zombie"] = new[] { 15f, 1.2f, 0.8f, 2f, 1f },
                ["ghost_zombie"] = new[] { 15f, 1f, 0.8f, 2f, 1f },
                ["rage_zombie"] = new[] { 30f, 0.8f, 0.8f, 3f, 1f },
                ["thief_zombie"] = new[] { 15f, 1.5f, 0.8f, 1f, 1.5f },
                ["tongue_zombie"] = new[] { 20f, 1f, 1.5f, 2f, 1f },
                ["frankenstein"] = new[] { 200f, 0.7f, 1f, 6f, 0.7f },
                ["leaper"] = new[] { 150f, 0.8f, 1f, 5f, 0.8f },
                ["burger_boss"] = new[] { 180f, 0.6f, 1f, 4f, 0.8f }
            }[id];
            // The four boss ids get the Boss rarity, the ZombieBoss component in place of
            // StupidEnemy, and the Boss and music components further down.
            var boss = new[] { "butcher", "frankenstein", "leaper", "burger_boss" }.Contains(id);
            // Name and description are text keys built from the id, such as zombies/runner and
            // zombies/runner_description; stats[0] to stats[4] follow the column order noted above
            // the table.
            type.Set("id", id).Set("zombieName", "zombies/" + id).Set("description", "zombies/" + id + "_description").Set("icon", RunBlankSprite())
                .Set("rarity", boss ? ProjectAsset<Rarity>("Boss") : null)
                .Set("maxHealth", stats[0]).Set("movementSpeed", stats[1]).Set("meleeRange", stats[2]).Set("damage", stats[3]).Set("attacksPerSecond", stats[4])
                .Set("gorePreset", ZombieGore());
            // Every zombie from the table shares the pathfinding (Seeker, AIPathDD), buff, damage
            // display and flash components on a prefab made at runtime.
            var prefab = EngineLoop.NewPrefab(id, typeof(SpriteRenderer), typeof(CircleCollider2D), typeof(Seeker), typeof(AIPathDD), typeof(EntityBuffs),
                boss ? typeof(ZombieBoss) : typeof(StupidEnemy), typeof(DamageRepresentation), typeof(FlashOnDamage));
            prefab.layer = CombatLayer("EnemyUnit");
            // All table zombies use a collider radius of 0.4; roaming zombies use 0.3.
            prefab.GetComponent<CircleCollider2D>().radius = 0.4f;
            // The sprite is the type's icon, which is the blank sprite set just above; the
            // walker's SpriteChanger later reuses it.
            prefab.GetComponent<SpriteRenderer>().sprite = type.Icon;
            prefab.GetComponent<FlashOnDamage>().Set("spriteRenderer", prefab.GetComponent<SpriteRenderer>());
            // The gore preset's pixel explosion also feeds the hit display; ZombieGore is asked
            // for again here, as it was for the type.
            prefab.GetComponent<DamageRepresentation>().Set("_pixelExplosion", ZombieGore().PixelExplosion);
            prefab.GetComponent<StupidEnemy>().Set("typeStats", type);
            if (id == "gas_zombie")
            {
                // The gas cloud is a prefab of its own; DestroyAfterDuration is given -1, and the
                // poison reaches the PlayerUnit layer every 0.5 within a radius of 1.5.
                var cloud = EngineLoop.NewPrefab("Gas Cloud", typeof(DestroyAfterDuration), typeof(ApplyPoisonWhileActive));
                cloud.GetComponent<DestroyAfterDuration>().Set("duration", -1f);
                // 1 << layer turns the layer index into a one-bit mask; for example, layer 9 gives
                // 512.
                cloud.GetComponent<ApplyPoisonWhileActive>().Set("effectLayerMask", (LayerMask)(1 << CombatLayer("PlayerUnit"))).Set("effectInterval", 0.5f).Set("effectRadius", 1.5f);
                prefab.AddComponent<ZombieGasSpawner>()
                    .Set("gasCloudPrefab", cloud.GetComponent<ApplyPoisonWhileActive>())
                    .Set("projectilePrefab", EngineLoop.NewPrefab("Gas Projectile", typeof(SpriteRenderer)))
                    .Set("gasDuration", 3f).Set("range", 40f).Set("spawnFrequency", 6f).Set("damagePerSecond", 4f).Set("interval", 0.5f);
            }
            if (id == "runner")
            {
                // Runners get sprintInRange 4 and sprintMultiplier 1.5.
                prefab.AddComponent<SpeedBoostInRange>().Set("sprintInRange", 4f).Set("sprintMultiplier", 1.5f);
            }
            if (boss)
            {
                prefab.AddComponent<Boss>();
                prefab.AddComponent<ForceMucicWhileAlive>();
            }
            // The components for each kind are added after the shared ones, so ZombieKind can read
            // the prefab's sprite renderer and its sprite.
            ZombieKind(id, prefab);
            // leveledPrefabs is set last, so the early return at the top only fires for a type
            // whose prefab is complete.
            type.Set("leveledPrefabs", new[] { prefab.GetComponent<StupidEnemy>() });
            return type;
        }

        // The boss and the mission event that brings it: it comes out at a spawn point when the
        // wave of its mission starts.
        public static GenericSpawnEvent ZombieBoss()
        {
            // The butcher's prefab is built first and heads the list; each of the other three boss
            // prefabs is built by its own Zombie call if it does not exist yet.
            var boss = Zombie("butcher").LeveledPrefabs[0].transform;
            return ProjectAsset<GenericSpawnEvent>("Boss Event", e => e.Set("_id", "boss").Set("_eventName", "events/boss").Set("_eventDescription", "events/boss_description")
                .Set("possibleSpawns", new[] { boss, Zombie("frankenstein").LeveledPrefabs[0].transform, Zombie("leaper").LeveledPrefabs[0].transform, Zombie("burger_boss").LeveledPrefabs[0].transform })
                .Set("spawnRadius", 1f));
        }

        // What makes a kind of zombie: the walker's skins, the lightning zombie's hops, the ghost
        // fading out while no survivor is near, the rage zombie's fury once hurt, the thief's grab
        // at the loot sack, the tongue zombie's hook; the bosses' limbs that run off and come back,
        // the leaper's jumps, and the burger boss calling zombies as it loses health.
        private static void ZombieKind(string id, GameObject prefab)
        {
            // Used by several cases below: the prefab's renderer, and a mask of the PlayerUnit
            // layer for effects aimed at survivors.
            var sprite = prefab.GetComponent<SpriteRenderer>();
            var survivors = (LayerMask)(1 << CombatLayer("PlayerUnit"));
            // Makes a child object under the prefab, placed in local space, for trails, tongues,
            // bodies and feet.
            GameObject Part(string name, params System.Type[] components)
            {
                var part = new GameObject(name, components);
                part.transform.SetParent(prefab.transform, false);
                return part;
            }
            switch (id)
            {
                case "walker":
                    // The walker's skin list starts with its current sprite only.
                    prefab.AddComponent<SpriteChanger>().Set("spriteRenderes", new[] { sprite }).Set("possibleSprites", new[] { sprite.sprite });
                    break;
                case "lightning_zombie":
                    // Two jumps, frequency 4 and range 2; the trail is a child of the prefab, so
                    // it moves with the zombie.
                    prefab.AddComponent<LightningZombieTeleport>().Set("numberOfJumps", 2).Set("teleportFrequency", 4f).Set("range", 2f)
                        .Set("trail", Part("Trail", typeof(TrailRenderer)).GetComponent<TrailRenderer>()).Set("jumpSound", Sound("Zap"))
                        .Set("electroBurstPrefab", EngineLoop.NewPrefab("Electro Burst", typeof(SpriteRenderer), typeof(DestroyAfterDuration)));
                    break;
                case "ghost_zombie":
                    // The ghost checks every 0.5 for survivors within a radius of 3.
                    prefab.AddComponent<Invisibility>().Set("renderer", sprite).Set("effectLayerMask", survivors).Set("effectInterval", 0.5f).Set("effectRadius", 3f);
                    break;
                case "rage_zombie":
                    // rageThreshold is 5, and pushes are aimed only at the PlayerUnit layer.
                    prefab.AddComponent<Rage>().Set("rageThreshold", 5f).Set("sprite", sprite).Set("pushMask", survivors).Set("rageSound", Sound("Roar"));
                    break;
                case "thief_zombie":
                    // chanceToSteal is given as 30, with a single attempt.
                    prefab.AddComponent<StealOnDamage>().Set("chanceToSteal", 30f).Set("stealAttemps", 1);
                    break;
                case "tongue_zombie":
                    prefab.AddComponent<TongueWrap>();
                    // The tongue's visual is a child sprite handed to IsHooked.
                    prefab.AddComponent<IsHooked>().EffectRepresentation = Part("Tongue", typeof(SpriteRenderer));
                    break;
                case "frankenstein":
                    // The crate zombie limb has a threshold of 0.66 and the nuke zombie limb 0;
                    // both get MaxHpPercentToRestore 0.2 and a blank damaged sprite.
                    FrankensteinBoss.FrankensteinLimbData Limb(float threshold, GameObject limb) => new FrankensteinBoss.FrankensteinLimbData
                        { ParentHealthThreshhold = threshold, MaxHpPercentToRestore = 0.2f, LimbPrefab = limb, DamagedSprite = RunBlankSprite() };
                    var nuke = EngineLoop.NewPrefab("Zombie Nuke", typeof(Animator), typeof(Nuke));
                    // The nuke's typesToKill list is left empty.
                    nuke.GetComponent<Nuke>().Set("nukeAnimator", nuke.GetComponent<Animator>()).Set("ExplosionSound", Sound("Nuke")).Set("typesToKill", new ZombieType[0]);
                    prefab.AddComponent<FrankensteinBoss>().Set("spriteRenderer", sprite).Set("limbDatas", new System.Collections.Generic.List<FrankensteinBoss.FrankensteinLimbData>
                    {
                        Limb(0.66f, ZombieLimb<CrateZombie>("crate_zombie").Set("shouldSpawnCrate", true).gameObject),
                        Limb(0f, ZombieLimb<NukeZombie>("nuke_zombie").Set("nukePrefab", nuke).gameObject)
                    });
                    break;
                case "leaper":
                    var animator = prefab.AddComponent<Animator>();
                    // The three jump triggers all send StartJump and Land sends OnFinishLand, each
                    // registered with the arguments true and 0.2.
                    foreach (var (trigger, message) in new[] { ("Jump", "StartJump"), ("ChargeJump", "StartJump"), ("QuickJump", "StartJump"), ("Land", "OnFinishLand") })
                    {
                        animator.AddAnimationEvent(trigger, true, 0.2f, message);
                    }
                    // Standard attack: 5 damage in a 1.5 radius from range 2. Charge: 8 in 2.5
                    // from range 3, with knockback. Volley: 3 in 1.5 with no minimum range, three
                    // per volley.
                    JumpToTarget.JumpAttackData Attack(int damage, float radius, float range, bool knockback) => new JumpToTarget.JumpAttackData
                        { jumpDamage = damage, jumpDamageRadius = radius, minimumRange = range, knockback = knockback };
                    // Jump interval 4, with 1 to 2 basic attacks; the Body and Feet children are
                    // handed over as the jump transform and the feet pivot.
                    prefab.AddComponent<JumpToTarget>().Set("jumpInterval", 4f).Set("minBasicAttacks", 1).Set("maxBasicAttacks", 2)
                        .Set("standardAttack", Attack(5, 1.5f, 2f, false)).Set("chargeAttack", Attack(8, 2.5f, 3f, true)).Set("volleyAttack", Attack(3, 1.5f, 0f, false))
                        .Set("volleyAmount", 3)
                        .Set("smallIndicator", EngineLoop.NewPrefab("Small Jump Indicator", typeof(SpriteRenderer)).GetComponent<SpriteRenderer>())
                        .Set("largeIndicator", EngineLoop.NewPrefab("Large Jump Indicator", typeof(SpriteRenderer)).GetComponent<SpriteRenderer>())
                        .Set("jumpImpact", EngineLoop.NewPrefab("Jump Impact", typeof(SpriteRenderer))).Set("impactSound", Sound("Impact"))
                        .Set("jumpDamageTargets", survivors).Set("jumpTransform", Part("Body").transform).Set("feetPivot", Part("Feet").transform);
                    break;
                case "burger_boss":
                    // The minions are walkers brought by a spawn event asset of their own, with
                    // level bonus 0 and spawn radius 1.
                    var minions = ProjectAsset<GenericSpawnEvent>("Burger Minions", e => e.Set("_id", "burger_minions").Set("possibleSpawns", new[] { Zombie("walker").LeveledPrefabs[0].transform })
                        .Set("levelBonus", 0).Set("spawnRadius", 1f));
                    // The boss listens to its own prefab as the destroyable and spawns at its own
                    // transform, starting from 3 enemies.
                    prefab.AddComponent<SpawnZombiesUntilDestruction>().Set("baseNumOfEnemies", 3).Set("destroyableToListenTo", prefab)
                        .Set("mapPieceManager", ProjectAsset<MapPieceManager>("Map Pieces")).Set("spawnEventToUse", minions).Set("transformWhereToSpawn", prefab.transform);
                    // The adjuster takes the More Burger Bosses asset with its modifier at 1.
                    prefab.AddComponent<AdjustSpawnZombiesUntilDestruction>().Set("moreburgerBosses", ProjectAsset<MoreBurgerBosses>("More Burger Bosses", m => m.Set("modifier", 1f)));
                    break;
            }
        }

        // A boss's limb: a zombie that runs about on its own and, if not killed, goes back to its boss.
        private static T ZombieLimb<T>(string id) where T : TreasureZombie
        {
            // Limbs get health 20 and ReturnToFrankenstein on a prefab of their own, not on a map
            // tile.
            return RoamingZombie<T>(id, 20f, EngineLoop.NewPrefab(id, typeof(SpriteRenderer), typeof(CircleCollider2D), typeof(Seeker), typeof(AIPathDD), typeof(T), typeof(ReturnToFrankenstein)));
        }

        // A zombie that roams between random reachable spots on its own, on the given object.
        private static T RoamingZombie<T>(string id, float health, GameObject zombie) where T : TreasureZombie
        {
            // Speed 1.5, melee range 0.8 and damage 0 are the same for every roaming type; only
            // health differs between callers (1 for wanderers, 20 for limbs).
            var type = ProjectAsset<ZombieType>(id);
            type.Set("id", id).Set("zombieName", "zombies/" + id).Set("description", "zombies/" + id + "_description").Set("icon", RunBlankSprite())
                .Set("maxHealth", health).Set("movementSpeed", 1.5f).Set("meleeRange", 0.8f).Set("damage", 0f).Set("gorePreset", ZombieGore());
            zombie.layer = CombatLayer("EnemyUnit");
            zombie.GetComponent<CircleCollider2D>().radius = 0.3f;
            // GetComponent<T> finds T only if it is among the object's components; both callers
            // add typeof(T) or WanderingZombie.
            return zombie.GetComponent<T>().Set("typeStats", type);
        }

        private static ZombieProgressions.ZombieProgressionDefinition ZombieStage(int iteration, params ZombieSpawn[] spawns)
        {
            // Pairs a threat iteration with its weighted spawns; the params array becomes
            // WeightedZombies as it is.
            return new ZombieProgressions.ZombieProgressionDefinition { RequiredThreatIteration = iteration, WeightedZombies = spawns };
        }

        private static TieredAvailableZombies ZombieTier(string name, params ZombieType[] types)
        {
            // Every type in a tier gets weight 1; for example, Tier 2's six types get one each.
            return ProjectAsset<TieredAvailableZombies>(name, t => t.Set("availableZombies", types.Select(z => new ZombieSpawn { ZombieType = z, SpawnWeight = 1 }).ToArray()));
        }

        // How zombies come apart: the corpse left behind and the pixels a hit zombie bleeds and a
        // killed one bursts into.
        private static DeathGorePreset ZombieGore()
        {
            return ProjectAsset<DeathGorePreset>("Zombie Gore", gore =>
            {
                // Blood is a prefab of its own: 8 pixels in red or dark red, each one a blank
                // SpriteRenderer prefab.
                var blood = EngineLoop.NewPrefab("Zombie Blood", typeof(PixelExplosion)).GetComponent<PixelExplosion>();
                blood.possibleColors = new[] { Color.red, new Color(0.5f, 0f, 0f) };
                blood.amountInPixels = 8f;
                blood.pixelPrefab = EngineLoop.NewPrefab("Blood Pixel", typeof(SpriteRenderer)).GetComponent<SpriteRenderer>();
                gore.Set("corpseSprites", new[] { RunBlankSprite() }).Set("pixelExplosion", blood);
            });
        }

        // The pop-up when the threat rises: old and new level with the level markers, the zombie
        // types the new threat brings with the first one's description, and the continue button.
        // It has a canvas of its own after the game manager, so it wakes once the run is loaded.
        private static void ZombieThreatBubble()
        {
            // The threat canvas is a root object with its own scaler at 1920 by 1080, apart from
            // the scene canvas.
            var canvas = new GameObject("Threat Canvas", typeof(RectTransform), typeof(Canvas)).transform;
            canvas.gameObject.AddComponent<CanvasScaler>().referenceResolution = new Vector2(1920f, 1080f);
            // Expanding and shrinking both take 0.2, and this one tween setting is shared by the
            // description bubble and the strengthen bubble.
            var tween = ProjectAsset<PanelTweenSetting>("Panel Tween", t => t.ExpandingDuration = t.ShrinkingDuration = 0.2f);
            // The background covers the whole reference screen and gets a CanvasGroup, which is
            // handed to the bubble as its background panel.
            var background = UI("Threat Background", canvas, new Vector2(1920f, 1080f)).gameObject.AddComponent<CanvasGroup>();
            var root = UI("Zombie Threat Bubble", background.transform, new Vector2(600f, 400f));
            root.gameObject.AddComponent<CanvasGroup>();
            var display = UI("Threat Display", root, new Vector2(300f, 60f)).gameObject.AddComponent<ZombieThreatDisplay>();
            // Five markers, numbered 0 to 4, are made as 20 by 20 images under the display.
            display.Set("levelField", Text("Level", display.transform))
                .Set("levelMarkers", Enumerable.Range(0, 5).Select(i => UI("Marker " + i, display.transform, new Vector2(20f, 20f)).gameObject.AddComponent<Image>()).ToArray());
            var descriptionRect = UI("New Zombie Description", root, new Vector2(300f, 120f));
            descriptionRect.gameObject.AddComponent<CanvasGroup>();
            var description = descriptionRect.gameObject.AddComponent<NewZombieDescriptionInfoBubble>()
                .Set("tweenSetting", tween).Set("description", Text("Description", descriptionRect));
            var news = UI("New Zombies", root, new Vector2(500f, 100f));
            var icons = UI("Icons", news, new Vector2(400f, 64f));
            var icon = UI("Icon", icons, new Vector2(64f, 64f)).gameObject.AddComponent<Image>();
            // The icon starts inactive and is handed over as iconPrefab under the Icons container.
            icon.gameObject.SetActive(false);
            var notification = root.gameObject.AddComponent<ZombieProgressionNotification>()
                .Set("root", news.gameObject).Set("iconContainer", icons).Set("iconPrefab", icon)
                .Set("namesField", Text("Names", news)).Set("descriptionBubble", description);
            // The continue button is a child of the root; its object is what DismissThreatBubble
            // later reads back through clickableButton.
            var continueButton = Button("Continue", root);
            var continueText = UI("Continue Text", root, new Vector2(200f, 40f)).gameObject.AddComponent<CanvasGroup>();
            // Timings: stay 3, background fade 0.3, initial delay 0.5, animation delay 0.2,
            // clickable delay 1, continue text fade 0.3.
            var bubble = root.gameObject.AddComponent<ZombieStrengthenInfoBubble>()
                .Set("tweenSetting", tween)
                .Set("bubbleStayDuration", 3f)
                .Set("backgroundPanel", background).Set("backgroundFadeDuration", 0.3f)
                .Set("animator", root.gameObject.AddComponent<Animator>()).Set("initialDelay", 0.5f).Set("animationDelay", 0.2f)
                .Set("newLevelField", Text("New Level", root)).Set("oldLevelField", Text("Old Level", root))
                .Set("increasedObject", UI("Increased", root, Vector2.one).gameObject).Set("decreasedObject", UI("Decreased", root, Vector2.one).gameObject)
                .Set("clickableButton", continueButton.gameObject).Set("clickableDelay", 1f)
                .Set("continueText", continueText).Set("continueTextFadeDuration", 0.3f)
                .Set("threatDisplay", display).Set("zombieNotification", notification);
            // The listener is added once the bubble exists, so a click on Continue calls Dismiss
            // on this bubble.
            continueButton.onClick.AddListener(bubble.Dismiss);
        }
    }
}
