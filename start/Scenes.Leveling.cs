using System;
using UnityEngine;
using Object = UnityEngine.Object;

namespace Start
{
    public static partial class Scenes
    {
        // The survivors' skills beyond the first two: each skin below is a special one its code (the
        // skill's id) unlocks in the code panel, as the next run's first survivor, and carries its
        // skill: two skill assets of their own, the others a perk object the skill puts under the
        // survivor. A project asset's entries: the run's save names the skins.
        private static ScriptableObject[] LevelingSkins()
        {
            var enemies = (LayerMask)(1 << CombatLayer("EnemyUnit"));
            var survivors = (LayerMask)(1 << SquadLayer());
            return new ScriptableObject[]
            {
                LevelingSkin("healer", ScriptableObject.CreateInstance<HealerSkill>().Set("mask", survivors)),
                LevelingSkin("slower", ScriptableObject.CreateInstance<SlowNearbySkill>().Set("mask", enemies)),
                LevelingSkin("berserker", Perk<BerserkerMode>((p, s) => p.Set("buffAdd", 0.5f).Set("threatMultiplierAdd", 2).Set("startSound", Sound("Berserk")).Set("endSound", Sound("Berserk End")))),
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
            };
        }

        private static CharacterSkinDefinition LevelingSkin(string id, AbstractCharacterSkill skill, float baseValue = 0f, float perLevel = 0f)
        {
            skill.Set("skillId", id).Set("skillName", "survivor_skills/" + id).Set("skillDescription", "survivor_skills/" + id + "_description")
                .Set("skillBaseValue", baseValue).Set("skillPerLevelValue", perLevel);
            skill.name = id;
            return RunSkin("survivor_" + id).Set("skill", skill).Set("isSpecialSkin", true).Set("unlockCode", id.Replace("_", "").ToUpperInvariant());
        }

        // A skill that gives its survivor a perk: the prefab of the perk, its fields set with the
        // skill at hand for the perks that read their values from it.
        private static GenericGivePrefabSkill Perk<T>(Action<T, AbstractCharacterSkill> build = null) where T : Component
        {
            var skill = ScriptableObject.CreateInstance<GenericGivePrefabSkill>();
            var prefab = EngineLoop.NewPrefab(typeof(T).Name + " Perk", typeof(T));
            build?.Invoke(prefab.GetComponent<T>(), skill);
            return skill.Set("prefab", prefab);
        }

        private static GameObject LevelingMine(LayerMask enemies)
        {
            var mine = EngineLoop.NewPrefab("Mine", typeof(SpriteRenderer), typeof(CircleCollider2D), typeof(Mine));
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

        private static GameObject LevelingLightning(LayerMask enemies)
        {
            var strike = EngineLoop.NewPrefab("Lightning Strike", typeof(SpriteRenderer), typeof(LightningStrike));
            strike.GetComponent<LightningStrike>().Set("targetLayer", enemies).Set("rootToRemove", strike.transform);
            return strike;
        }

        // The unstable medicine a survivor takes at a level-up: down to one health point, then healed
        // over five seconds to a little more maximum health than before.
        private static GameObject LevelingMedicine()
        {
            var medicine = EngineLoop.NewPrefab("Unstable Medicine", typeof(UnstableMedicine));
            medicine.GetComponent<UnstableMedicine>().Set("intervall", 0.5f).Set("duration", 5f);
            return medicine;
        }

        // The pumpkin head: the survivor's own head is swapped for a pumpkin, thrown at the nearest
        // zombie every fifteen seconds of a wave, where it explodes.
        private static void LevelingPumpkin(PumpkinHead perk, LayerMask enemies)
        {
            var head = SquadPart("Pumpkin", perk.transform);
            var renderer = head.gameObject.AddComponent<SpriteRenderer>();
            head.gameObject.AddComponent<Evrivik.PerspectiveSortOrder>();
            SquadPart("Sort Point", head);
            var blast = EngineLoop.NewPrefab("Pumpkin Blast", typeof(Explodable));
            blast.GetComponent<Explodable>().Set("targetLayers", enemies);
            perk.Set("head", head).Set("headRenderer", renderer).Set("possibleHeads", new[] { RunBlankSprite() }).Set("headlessSprite", RunBlankSprite())
                .Set("explosion", blast.GetComponent<Explodable>()).Set("damageRadius", 2f).Set("damage", 20).Set("enemyMask", enemies);
        }
    }
}
