/*
 * Builds the Game scene's perk content. Each power is a ClickerUsable from LevelingPower: its
 * click event, reached through LevelingEvent, drives a component, and its upgrade, set through
 * LevelingUpgrade, applies a stronger setting when equipped and restores the starting value when
 * unequipped. After the scene loads, item-driven perks are added to the survivor prefab, switched
 * by GenericEquipEffect through LevelingItemPerk. Skins wrap skills, and most skills come from
 * Perk<T>, which builds a one-component prefab and lets a callback set its fields. Smaller helpers
 * build the pets, mine, drone, lightning strike, medicine and pumpkin head prefabs.
 */
using System;
using System.Reflection;
using Pathfinding;
using UnityEngine;
using UnityEngine.Events;
using Object = UnityEngine.Object;

namespace Start
{
    public static partial class Scenes
    {
        // The Game scene's perks beyond the skins' skills: the powers that give the whole squad its
        // perks (a lightning storm on random zombies, a berserk rage until the wave is won, a teleport
        // of the squad to the clicked point or back to the truck, an infection that spreads heals
        // from the weakest survivor clicked, unstable medicine for the weakest, a heal drone at each wave start from then on, a
        // companion dog that comes along on every trip, a guard dog at the clicked point), each
        // upgrade changing its usable or what it spawns while equipped; the survivor prefab's perks
        // that base items switch on; and the bar and world feedback of items.
        static partial void GameLeveling(GameObject camera, RectTransform canvas)
        {
            // Each mask holds a single layer bit: layer 8 would give 1 << 8, which is 256.
            var enemies = (LayerMask)(1 << CombatLayer("EnemyUnit"));
            var survivors = (LayerMask)(1 << SquadLayer());
            // A shared parent for all power usables.
            var powers = new GameObject("Perk Power Usables").transform;

            // The third argument is the power's cost, here 15.
            var storm = LevelingPower("lightning_storm", powers, 15);
            // Five strikes of 30 damage each; the strike prefab is built unpooled.
            var lightning = storm.gameObject.AddComponent<ChainLightning>().Set("damage", 30).Set("numberOfLightnings", 5)
                .Set("lightningStrike", LevelingLightning(enemies, false)).Set("effect", EngineLoop.NewPrefab("Storm", typeof(SpriteRenderer)));
            // The clicked position is ignored; the storm picks its own targets.
            LevelingEvent(storm).AddListener(at => lightning.LaunchLightningStorm());
            // The upgrade raises the strikes from 5 to 8, and unequipping restores the 5 set
            // above.
            LevelingUpgrade(storm, "lightning_storm", () => lightning.NumberOfLightnings = 8, () => lightning.NumberOfLightnings = 5);

            // The rage prefab is read from a fresh berserker skill built with LevelingBerserk. It
            // is a different prefab from the berserker skin's, so the power's upgrade changes only
            // this one.
            var rage = (GameObject)Fields.Get(Perk<BerserkerMode>(LevelingBerserk), "prefab");
            var berserk = LevelingPower("berserk", powers, 15).gameObject.AddComponent<GiveAllCharactersPrefab>()
                .Set("prefab", rage).Set("postProcessSpawnedPrefab", new GOUnityEvent());
            LevelingEvent(berserk).AddListener(at => berserk.GiveAllCharactersMyPrefab());
            // BuffAdd goes from the 0.5 that LevelingBerserk sets to 1 while upgraded.
            LevelingUpgrade(berserk, "berserk", () => rage.GetComponent<BerserkerMode>().BuffAdd = 1f, () => rage.GetComponent<BerserkerMode>().BuffAdd = 0.5f);

            // This teleporter serves only the teleport belt perk, and each power gets its own
            // teleporter. That keeps the delay changes from the upgrades below from reaching the
            // belt or each other.
            var teleporter = SquadTeleporter();
            var jump = SquadTeleporter().GetComponent<CharacterTeleporter>();
            var teleport = LevelingPower("teleport", powers, 10).gameObject.AddComponent<GiveAllCharactersPrefab>()
                .Set("prefab", jump.gameObject).Set("postProcessSpawnedPrefab", new GOUnityEvent());
            // The handler takes the clicked position directly, so the squad is sent to the point
            // clicked.
            LevelingEvent(teleport).AddListener(teleport.GiveCharactersTargetedPrefab);
            LevelingUpgrade(teleport, "teleport", () => jump.SetTeleportDelay(0.5f), () => jump.SetTeleportDelay(1f));

            var toTruck = new GOUnityEvent();
            // SetTargetToTruck can be found only after loading; its handler is then called with
            // each spawned teleporter and aims it at the truck.
            RunOnLoaded(() => toTruck.AddListener(Object.FindObjectOfType<SetTargetToTruck>().SetTargetWhereTruckIs));
            var ride = SquadTeleporter().GetComponent<CharacterTeleporter>();
            var truckTeleport = LevelingPower("truck_teleport", powers, 5).gameObject.AddComponent<GiveAllCharactersPrefab>()
                .Set("prefab", ride.gameObject).Set("postProcessSpawnedPrefab", toTruck);
            LevelingEvent(truckTeleport).AddListener(at => truckTeleport.GiveAllCharactersMyPrefab());
            LevelingUpgrade(truckTeleport, "truck_teleport", () => ride.SetTeleportDelay(0.5f), () => ride.SetTeleportDelay(1f));

            var infection = EngineLoop.NewPrefab("Infection", typeof(Infection));
            var sign = SquadPart("Sign", infection.transform).gameObject.AddComponent<SpriteRenderer>();
            // The infection prefab references itself, so an infected survivor can pass on the same
            // prefab. It acts every 2 seconds on survivors within radius 2 and lasts 10 seconds.
            infection.GetComponent<Infection>().Set("infectionPrefab", infection).Set("renderer", sign).Set("duration", 10f).Set("inactiveColor", Color.gray)
                .Set("itemRef", BaseItem("infection")).Set("feedbackShowTime", 2f).Set("upgradeHealAmount", 1)
                .Set("effectLayerMask", survivors).Set("effectInterval", 2f).Set("effectRadius", 2f);
            var infecter = LevelingPower("infection", powers, 10).gameObject.AddComponent<HealInfecter>().Set("infectionPrefab", infection);
            LevelingEvent(infecter).AddListener(infecter.GiveInfection);
            // The flag is set on the prefab, so it applies to infections spawned from then on.
            LevelingUpgrade(infecter, "infection", () => infection.GetComponent<Infection>().IsUpgraded = true, () => infection.GetComponent<Infection>().IsUpgraded = false);

            var medicine = LevelingPower("unstable_medicine", powers, 5);
            var dose = LevelingMedicine().GetComponent<UnstableMedicine>();
            var giver = medicine.gameObject.AddComponent<GiveOneCharacterMyPrefab>().Set("prefab", dose.gameObject);
            // The giver also checks where the power may be used before the click is accepted.
            medicine.Set("positionValidatorProvider", giver);
            LevelingEvent(medicine).AddListener(giver.GivePrefabAtPosition);
            LevelingUpgrade(medicine, "unstable_medicine", () => dose.IsUpgraded = true, () => dose.IsUpgraded = false);

            var drone = EngineLoop.NewPrefab("Heal Drone", typeof(SpriteRenderer), typeof(AudioSource), typeof(EntityBuffs), typeof(DroneMovement), typeof(HealDrone));
            drone.GetComponent<HealDrone>().Set("healIntervall", 2f).Set("healRange", 4f).Set("audioSource", drone.GetComponent<AudioSource>()).Set("bulletPrefab", CombatHealingBullet())
                .Set("bulletspeed", 8f).Set("healAmount", 5).Set("targetSearchLayer", survivors).Set("shootSound", Sound("Heal Shot"));
            var deployer = LevelingPower("heal_drone", powers, 20).gameObject.AddComponent<DroneDeployer>().Set("dronePrefab", drone);
            // Clicking only switches the deployer on; it keeps deploying from then on.
            LevelingEvent(deployer).AddListener(at => deployer.IsActive = true);
            var healer = drone.GetComponent<HealDrone>();
            // Both values are set together. Upgraded gives 10 healing every 1 second, and
            // unequipping restores the starting 5 every 2 seconds.
            LevelingUpgrade(deployer, "heal_drone", () => (healer.HealAmount, healer.AttackInvervall) = (10, 1f), () => (healer.HealAmount, healer.AttackInvervall) = (5, 2f));

            var dog = LevelingPet("Companion Dog", false);
            // The strong dog is built with strength 2, so it has 10 damage and 120 health against
            // the normal 5 and 60.
            var strongDog = LevelingPet("Strong Companion Dog", false, 2f);
            var companion = LevelingPower("companion", powers, 20).gameObject.AddComponent<CompagnonPetSpawner>()
                .Set("petPrefab", dog).Set("spawnSound", Sound("Bark")).Set("despawnSound", Sound("Whine"));
            LevelingEvent(companion).AddListener(at => companion.IsActive = true);
            // Swapping goes through LevelingPetSwap, so a dog already out is replaced at once.
            LevelingUpgrade(companion, "companion", () => LevelingPetSwap(companion, strongDog), () => LevelingPetSwap(companion, dog));

            var guard = LevelingPower("guard_dog", powers, 10).gameObject.AddComponent<AtPositionSpawner>()
                .Set("prefab", LevelingPet("Guard Dog", true)).Set("postProcessInstance", new GOUnityEvent());
            LevelingEvent(guard).AddListener(guard.SpawnAtPosition);
            LevelingUpgrade(guard, "guard_dog", () => guard.Amount = 2, () => guard.Amount = 1);

            RunOnLoaded(() =>
            {
                // The survivor prefab is read from the manager's private field. Components added
                // here are on every survivor spawned afterwards.
                var survivor = (GameObject)Fields.Get(Object.FindObjectOfType<SurvivorManager>(), "characterPrefab");
                survivor.AddComponent<MaxHealthBuffRefresher>();
                // Each perk starts disabled and is switched by its item: a 20% chance to negate
                // damage, returning half the damage taken, a 25% chance to teleport within 4
                // units, 2 health regenerated every 3 seconds, and 5 more maximum health per wave
                // won.
                LevelingItemPerk(survivor, "lucky_charm", survivor.AddComponent<DamageNegater>().Set("chance", 0.2f));
                LevelingItemPerk(survivor, "spiked_vest", survivor.AddComponent<DamageReturn>().Set("returnFactor", 0.5f).Set("itemRef", BaseItem("spiked_vest")).Set("feedbackShowTime", 1f));
                LevelingItemPerk(survivor, "teleport_belt", survivor.AddComponent<TeleportOnDamage>().Set("chance", 0.25f).Set("range", 4f).Set("TeleporterPrefab", teleporter));
                LevelingItemPerk(survivor, "bandages", survivor.AddComponent<RegenerationManager>().Set("regenAmount", 2f).Set("regenRate", 3f));
                LevelingItemPerk(survivor, "vitamins", survivor.AddComponent<IncreaseMaxHealthOnWaveWon>().Set("healthToIncrease", 5));
            });

            // The bar is 600 by 80 on the canvas, and each bar entry has a 40 by 40 icon.
            var bar = UI("Item Feedback Bar", canvas, new Vector2(600f, 80f));
            var barItem = EngineLoop.NewPrefab("Bar Item Feedback", typeof(RectTransform), typeof(BarItemFeedback));
            barItem.GetComponent<BarItemFeedback>().Set("upgradeIcon", UI("Upgrade", barItem.transform, Vector2.zero).gameObject)
                .Set("iconImage", UI("Icon", barItem.transform, new Vector2(40f, 40f)).gameObject.AddComponent<UnityEngine.UI.Image>()).Set("textField", Text("Text", barItem.transform));
            var worldItem = EngineLoop.NewPrefab("World Item Feedback", typeof(SpriteRenderer), typeof(ItemFeedback));
            worldItem.GetComponent<ItemFeedback>().Set("iconRenderer", worldItem.GetComponent<SpriteRenderer>()).Set("textField", Text("Text", worldItem.transform));
            // The manager gets one prefab for bar feedback and one for feedback shown in the
            // world.
            new GameObject("Item Feedback").AddComponent<ItemFeedbackManager>()
                .Set("barFeedbackPrefab", barItem.GetComponent<BarItemFeedback>()).Set("barContainer", bar)
                .Set("worldFeedbackPrefab", worldItem.GetComponent<ItemFeedback>());
        }

        // The powers above, for the power list: found, bought and saved like the others.
        public static ScriptableObject[] LevelingPowers()
        {
            // The ids must match those given to LevelingPower above, so each usable and its listed
            // power refer to the same id.
            return new ScriptableObject[] { Power("lightning_storm"), Power("berserk"), Power("teleport"), Power("truck_teleport"), Power("infection"), Power("unstable_medicine"), Power("heal_drone"), Power("companion"), Power("guard_dog") };
        }

        // The base items that switch on the survivor prefab's perks, for the item list.
        public static ScriptableObject[] LevelingItems()
        {
            // The ids must match those given to LevelingItemPerk.
            return new ScriptableObject[] { BaseItem("lucky_charm"), BaseItem("spiked_vest"), BaseItem("teleport_belt"), BaseItem("bandages"), BaseItem("vitamins") };
        }

        private static ClickerUsable LevelingPower(string id, Transform parent, int cost)
        {
            return PowerClicker(id, parent, Power(id), cost, "");
        }

        private static Vector3UnityEvent LevelingEvent(Component usable)
        {
            // Accepts any component of the usable and goes to its ClickerUsable.
            return PowerEvent(usable.GetComponent<ClickerUsable>());
        }

        private static void LevelingUpgrade(Component usable, string id, UnityAction equipped, UnityAction unequipped)
        {
            PowerUpgrade(usable.GetComponent<ClickerUsable>(), id, equipped, unequipped);
        }

        // A perk on the survivor prefab, off until its base item is in a slot: the item's equip
        // effect switches it on and off, as the prefab's persistent calls do.
        private static void LevelingItemPerk(GameObject survivor, string item, Behaviour perk)
        {
            // The perk starts off on the prefab; only the item's equip effect enables it.
            perk.enabled = false;
            var on = new UnityEvent();
            on.AddListener(LevelingCall(perk, nameof(LevelingEnable)));
            var off = new UnityEvent();
            off.AddListener(LevelingCall(perk, nameof(LevelingDisable)));
            var effect = new GameObject(item + " Effect");
            effect.transform.SetParent(survivor.transform, false);
            // The effect object is a child of the survivor prefab, named after the item, for
            // example "vitamins Effect".
            effect.AddComponent<GenericEquipEffect>().Set("equipableHolder", BaseItem(item)).Set("actionWhenEquipped", on).Set("actionWhenUnequipped", off);
        }

        // A call on the perk itself, so that each copy of the prefab calls its own perk.
        private static UnityAction LevelingCall(Behaviour perk, string method)
        {
            // The static method's first parameter is bound to the perk, so the parameterless
            // action has the perk as its target and calls LevelingEnable or LevelingDisable with
            // it. GetMethod looks only for private static methods, so both must stay private and
            // static and take a single Behaviour, or the lookup or binding fails.
            return (UnityAction)Delegate.CreateDelegate(typeof(UnityAction), perk, typeof(Scenes).GetMethod(method, BindingFlags.NonPublic | BindingFlags.Static));
        }

        private static void LevelingEnable(Behaviour perk)
        {
            perk.enabled = true;
        }

        private static void LevelingDisable(Behaviour perk)
        {
            perk.enabled = false;
        }

        // The companion's dog from now on: a dog already out goes and one of the new prefab comes.
        private static void LevelingPetSwap(CompagnonPetSpawner companion, GameObject pet)
        {
            // The new prefab is always stored. A dog is respawned only when the spawner is active;
            // an inactive spawner uses the new prefab on its next activation.
            companion.Set("petPrefab", pet);
            if (companion.IsActive)
            {
                companion.IsActive = false;
                companion.IsActive = true;
            }
        }

        // A dog that fights zombies; a guard dog leaves after a while or a number of bites; the
        // companion's upgrade swaps in a dog of twice the bite and health.
        private static GameObject LevelingPet(string name, bool mortal, float strength = 1f)
        {
            var pet = EngineLoop.NewPrefab(name, typeof(SpriteRenderer), typeof(CircleCollider2D), typeof(Seeker), typeof(AIPathDD), typeof(EntityBuffs), typeof(Animator), typeof(PlayerPetUnit));
            pet.layer = SquadLayer();
            pet.GetComponent<CircleCollider2D>().radius = 0.3f;
            // Damage and health scale with strength: 1 gives 5 damage and 60 health, 2 gives 10
            // and 120. Speed, range and attack rate do not change.
            pet.GetComponent<PlayerPetUnit>().Set("_meleeRange", 0.8f).Set("_damagePerAttack", 5f * strength).Set("_movementSpeed", 3f).Set("_attacksPerSecond", 1f).Set("maxHealth", 60f * strength);
            pet.AddComponent<AnimatorBasedAttackAnimation>().Set("triggerName", "attack").Set("attackSound", Sound("Bite")).Set("resetDelay", 0.5f);
            // Mortal dogs die after 30 seconds or 15 attacks, whichever comes first.
            if (mortal)
            {
                pet.AddComponent<DieAfterDuration>().Set("lifeTime", 30f);
                pet.AddComponent<DieAfterNumOfAttacks>().Set("numAttacksUntilDeath", 15);
            }
            return pet;
        }

        // The survivors' skills beyond the first two: each skin below is a special one, drawn for the
        // survivors rescued on the map (never for a run's first survivors), and carries its skill: two skill assets of their own, the others a perk object the skill puts under the
        // survivor. A project asset's entries: the run's save names the skins.
        private static ScriptableObject[] LevelingSkins()
        {
            // The same single-layer masks as in GameLeveling, rebuilt here.
            var enemies = (LayerMask)(1 << CombatLayer("EnemyUnit"));
            var survivors = (LayerMask)(1 << SquadLayer());
            return new ScriptableObject[]
            {
                LevelingSkin("healer", ScriptableObject.CreateInstance<HealerSkill>().Set("mask", survivors)),
                LevelingSkin("slower", ScriptableObject.CreateInstance<SlowNearbySkill>().Set("mask", enemies)),
                LevelingSkin("berserker", Perk<BerserkerMode>(LevelingBerserk)),
                LevelingSkin("critic", Perk<CritAfterAttacks>((p, s) => p.Set("isActive", true).Set("neededNumberOfAttacks", 4))),
                LevelingSkin("walker", Perk<HealAfterMoving>((p, s) => p.Set("isActive", true).Set("healAmount", 2).Set("neededDistanceToHeal", 5f))),
                LevelingSkin("motivator", Perk<HealEveryoneToFullOnLevelUp>()),
                LevelingSkin("paramedic", Perk<HealOtherOnKill>((p, s) => p.Set("chance", 0.3f).Set("mask", survivors).Set("radius", 5f))),
                LevelingSkin("martyr", Perk<HealOtherSurvivorsOnDamageTaken>((p, s) => p.Set("skill", s)), 20f, 5f),
                LevelingSkin("glutton", Perk<IncreaseMaxHpPerFood>()),
                LevelingSkin("apple_lover", Perk<IncreasedDamagePerApple>((p, s) => p.Set("skill", s)), 1f, 0.2f),
                LevelingSkin("avenger", Perk<IncreasedDamagePerDeadSurvivor>()),
                LevelingSkin("scrapper", Perk<IncresedDamagePerScrap>()),
                LevelingSkin("innocent", Perk<InnocentSkill>()),
                LevelingSkin("shielded", Perk<InvincibleAfterBeingHit>((p, s) => p.Set("invincibilityDuration", 5f).Set("invincibilityPrefab", EngineLoop.NewPrefab("Invincibility", typeof(Invincibility))))),
                LevelingSkin("juggernaut", Perk<Juggernaut>((p, s) => p.Set("leftPosition", SquadPart("Left", p.transform)).Set("rightPosition", SquadPart("Right", p.transform))
                    .Set("baseDamage", 2).Set("perLevelDamage", 1).Set("knockbackRadius", 0.6f).Set("effectPrefab", EngineLoop.NewPrefab("Juggernaut Hit", typeof(SpriteRenderer))).Set("enemyMask", enemies))),
                LevelingSkin("teacher", Perk<LevelNewSurvivors>()),
                LevelingSkin("vampire", Perk<LifeOnKillChance>((p, s) => p.Set("chance", 0.3f))),
                LevelingSkin("lifeguard", Perk<Lifeguard>((p, s) => p.Set("healRepresentation", EngineLoop.NewPrefab("Lifeguard Heal", typeof(AttachableParticleSystem)).GetComponent<AttachableParticleSystem>().Set("lifetime", 1f)))),
                LevelingSkin("looter", Perk<LooterSkill>((p, s) => p.Set("partItem", LootPickups().Parts))),
                LevelingSkin("mine_layer", Perk<MineLayerSkill>((p, s) => p.Set("minePrefab", LevelingMine(enemies)))),
                LevelingSkin("drone_pilot", Perk<MiniDroneSpawner>((p, s) => p.Set("dronePrefab", LevelingDrone(enemies)))),
                LevelingSkin("murderer", Perk<Murderer>((p, s) => p.Set("targetTypes", new Rarity[] { null }))),
                LevelingSkin("pumpkin_head", Perk<PumpkinHead>((p, s) => LevelingPumpkin(p, enemies))),
                LevelingSkin("pyromaniac", Perk<Pyromaniac>((p, s) => p.Set("effectLayerMask", enemies).Set("effectInterval", 1f).Set("effectRadius", 3f))),
                LevelingSkin("haggler", Perk<ReduceUpgradePrices>((p, s) => p.Set("Inventories", new Inventory[0]).Set("allitems", new AbstractObjectListFilter[0]))),
                LevelingSkin("regenerator", Perk<Regeneration>((p, s) => p.Set("intervall", 2f).Set("thresholdPercentage", 0.5f))),
                LevelingSkin("sniper", Perk<ShootAtRandomZombie>((p, s) => p.Set("bullet", CombatBullet("Sniper Bullet").GetComponent<Bullet>()).Set("bulletDamage", 20f).Set("searchRadius", 8f).Set("speed", 15f).Set("enemyMask", enemies))),
                LevelingSkin("storm", Perk<ShootLightningWhenHit>((p, s) => p.Set("range", 4f).Set("LightningPrefab", LevelingLightning(enemies)).Set("enemyMask", enemies))),
                LevelingSkin("sprinter", Perk<SpeedBoost>((p, s) => p.Set("speedIncrease", 1))),
                LevelingSkin("stubborn", Perk<StayAliveLonger>()),
                LevelingSkin("pacemaker", Perk<TeamSpeedBoost>()),
                LevelingSkin("thief", Perk<ThiefSkill>()),
                LevelingSkin("mentor", Perk<IncreaseLevelOnWaveWon>((p, s) => p.Set("levelLowest", true))),
                LevelingSkin("gunsmith", Perk<IncreaseWeaponLevelOnWaveWon>((p, s) => p.Set("chance", 0.25f).Set("weaponInventory", WeaponInventory()))),
                LevelingSkin("medic", Perk<HealOnMissionStart>((p, s) => p.Set("isActive", true))),
                LevelingSkin("hypochondriac", Perk<GivePrefabOnLevelup>((p, s) => p.Set("isActive", true).Set("prefab", LevelingMedicine()))),
                LevelingSkin("mechanic", Perk<ReduceBusCooldowns>()),
            };
        }

        private static CharacterSkinDefinition LevelingSkin(string id, AbstractCharacterSkill skill, float baseValue = 0f, float perLevel = 0f)
        {
            // Text keys come from the id: "healer" gives "survivor_skills/healer" and
            // "survivor_skills/healer_description". The skin is named "survivor_healer" and always
            // marked special.
            skill.Set("skillId", id).Set("skillName", "survivor_skills/" + id).Set("skillDescription", "survivor_skills/" + id + "_description")
                .Set("skillBaseValue", baseValue).Set("skillPerLevelValue", perLevel);
            skill.name = id;
            return RunSkin("survivor_" + id).Set("skill", skill).Set("isSpecialSkin", true);
        }

        // A skill that gives its survivor a perk: the prefab of the perk, its fields set with the
        // skill at hand for the perks that read their values from it.
        private static GenericGivePrefabSkill Perk<T>(Action<T, AbstractCharacterSkill> build = null) where T : Component
        {
            var skill = ScriptableObject.CreateInstance<GenericGivePrefabSkill>();
            // The prefab is named after the component, for example "BerserkerMode Perk". The
            // callback runs before the prefab is stored on the skill.
            var prefab = EngineLoop.NewPrefab(typeof(T).Name + " Perk", typeof(T));
            build?.Invoke(prefab.GetComponent<T>(), skill);
            return skill.Set("prefab", prefab);
        }


        private static void LevelingBerserk(BerserkerMode perk, AbstractCharacterSkill skill)
        {
            // Also used for the berserk power's rage prefab; 0.5 is the value the power's upgrade
            // restores.
            perk.Set("buffAdd", 0.5f).Set("threatMultiplierAdd", 2).Set("startSound", Sound("Berserk")).Set("endSound", Sound("Berserk End"));
        }

        private static GameObject LevelingMine(LayerMask enemies)
        {
            var mine = EngineLoop.NewPrefab("Mine", typeof(SpriteRenderer), typeof(CircleCollider2D), typeof(Mine));
            // A trigger collider of radius 0.5. The mine explodes for 30 damage within radius 2
            // and goes off by itself after 30 seconds.
            mine.GetComponent<CircleCollider2D>().isTrigger = true;
            mine.GetComponent<CircleCollider2D>().radius = 0.5f;
            mine.GetComponent<Mine>().Set("autoDetonation", 30f).Set("explosionRadius", 2f).Set("damage", 30).Set("targetLayers", enemies);
            return mine;
        }

        private static GameObject LevelingDrone(LayerMask enemies)
        {
            var drone = EngineLoop.NewPrefab("Mini Drone", typeof(SpriteRenderer), typeof(DroneMovement), typeof(AutoDrone));
            drone.GetComponent<AutoDrone>().Set("bulletPrefab", CombatBullet("Drone Bullet")).Set("targetLayer", enemies);
            return drone;
        }

        private static GameObject LevelingLightning(LayerMask enemies, bool pooled = true)
        {
            // By default a strike returns to the pool; the storm power builds its strikes with
            // pooled false.
            var strike = EngineLoop.NewPrefab("Lightning Strike", typeof(SpriteRenderer), typeof(LightningStrike));
            strike.GetComponent<LightningStrike>().Set("targetLayer", enemies).Set("rootToRemove", strike.transform).Set("returnToPool", pooled);
            return strike;
        }

        // The unstable medicine a survivor takes at a level-up: down to one health point, then healed
        // over five seconds to a little more maximum health than before.
        private static GameObject LevelingMedicine()
        {
            var medicine = EngineLoop.NewPrefab("Unstable Medicine", typeof(UnstableMedicine));
            // Steps of 0.5 seconds over 5 seconds, which is 10 steps.
            medicine.GetComponent<UnstableMedicine>().Set("intervall", 0.5f).Set("duration", 5f);
            return medicine;
        }

        // The pumpkin head: the survivor's own head is swapped for a pumpkin, thrown at the nearest
        // zombie every fifteen seconds of a wave, where it explodes.
        private static void LevelingPumpkin(PumpkinHead perk, LayerMask enemies)
        {
            // The pumpkin is a child of the perk object, with its own sort point for perspective
            // ordering.
            var head = SquadPart("Pumpkin", perk.transform);
            var renderer = head.gameObject.AddComponent<SpriteRenderer>();
            head.gameObject.AddComponent<Evrivik.PerspectiveSortOrder>();
            SquadPart("Sort Point", head);
            var blast = EngineLoop.NewPrefab("Pumpkin Blast", typeof(Explodable));
            blast.GetComponent<Explodable>().Set("targetLayers", enemies);
            // Head choices and the headless sprite are blank placeholder sprites; the blast does
            // 20 damage within radius 2 to enemies only.
            perk.Set("head", head).Set("headRenderer", renderer).Set("possibleHeads", new[] { RunBlankSprite() }).Set("headlessSprite", RunBlankSprite())
                .Set("explosion", blast.GetComponent<Explodable>()).Set("damageRadius", 2f).Set("damage", 20).Set("enemyMask", enemies);
        }
    }
}
