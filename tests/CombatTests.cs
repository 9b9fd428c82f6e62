/*
 * Exercises combat between the squad and one placed zombie: ranged hits with knockback and a
 * flash, melee bites, a rocket blast, invincibility and vulnerability buffs, machete swings,
 * facing and the reload bubble. Each test places the zombie through ZombieBeside, usually holds
 * the squad still so that only the test's own calls fire weapons, then records damage and attack
 * events with their times while the engine loop runs. The three internal helpers are also called
 * from the other test classes.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    public class CombatTests : EngineTest
    {
        [Fact]
        public void ASurvivorsBulletFliesToAZombieAndHitsItWithKnockbackAndAFlashUntilItIsKilled()
        {
            // A butcher 2.5 units to the right of the first survivor, with every other zombie
            // cleared.
            var (survivor, zombie) = ZombieBeside(Start.Scenes.Zombie("butcher"), 2.5f);
            // Holding every survivor keeps them from firing by themselves, so each shot recorded
            // below comes from Fire.
            foreach (var held in SurvivorManager.Instance.AliveSurvivorsInTeam)
            {
                HoldStill(held);
            }
            var weapon = survivor.Character.Stats.WeaponItemSlot;
            var shots = new List<float>();
            // Shot times are kept to compare with hit times, showing the bullet takes time to fly.
            survivor.GetComponent<AttackExecuter>().AfterAttack += damage => shots.Add(Time.time);
            var hits = new List<(Damage damage, float time, Vector3 position, float health)>();
            // Health is read inside the handler, at the moment the damage event is raised.
            zombie.ReceivedDamage += (z, damage) => hits.Add((damage, Time.time, zombie.Position, zombie.CurrentHealth));
            var killer = new List<IDamageDealer>();
            // KillObserver reports each destroyed damagable; only this zombie's killer is kept.
            KillObserver.Instance.DestroyedDamagable += (z, dealer) => { if (z == (IDamagable)zombie) killer.Add(dealer); };

            // The survivor keeps firing at the zombie, as its fight handler does.
            bool Fire(bool done)
            {
                weapon.ExecuteRangedAttack(survivor.Character, zombie.Position, 1f, 1f);
                return done;
            }
            // The argument hits.Count > 0 is evaluated before Fire shoots, so the poll that ends
            // the wait still fires one more shot.
            EngineLoop.RunUntil(() => Fire(hits.Count > 0), 5f);
            var (hit, time, position, health) = hits[0];
            Assert.Equal(survivor, hit.dealer);
            Assert.True(time > shots[0]);
            // The event is raised after the damage is applied: the recorded health is the maximum
            // less this first hit.
            Assert.Equal(zombie.MaxHealth - hit.damage, health);
            EngineLoop.Run(0.05f);
            // 0.05 seconds after the hit the sprite is still tinted, which is the hit flash.
            Assert.NotEqual(Color.white, zombie.GetComponent<SpriteRenderer>().color);
            // Knockback check: the zombie's movement since the hit, projected onto the normalised
            // hit direction, must lie between 0.05 and 0.3 units.
            Assert.InRange(Vector2.Dot(zombie.Position - position, hit.direction.normalized), 0.05f, 0.3f);

            // Keeps firing for up to 60 seconds until the kill event names this zombie.
            EngineLoop.RunUntil(() => Fire(killer.Count > 0), 60f);
            Assert.Equal(survivor, killer[0]);
            Assert.False(zombie.gameObject.activeSelf);
            Assert.Empty(EngineLoop.Errors);
        }

        [Fact]
        public void AZombieInMeleeRangeHitsItsSurvivorAtItsAttackRate()
        {
            // Half a unit away is within the butcher's reach; the squad is not held, so its bites
            // land while the loop runs.
            var (_, zombie) = ZombieBeside(Start.Scenes.Zombie("butcher"), 0.5f);
            var hits = new List<Damage>();
            foreach (var survivor in SurvivorManager.Instance.AliveSurvivorsInTeam)
            {
                survivor.ReceivedDamage += (s, damage) => hits.Add(damage);
            }
            EngineLoop.Run(1.5f);

            // Only hits dealt by this zombie count; 1.5 seconds allows one or two bites depending
            // on when the first lands, each for the type's damage.
            var bites = hits.Where(h => h.dealer == (IDamageDealer)zombie).ToArray();
            Assert.InRange(bites.Length, 1, 2);
            Assert.All(bites, h => Assert.Equal(zombie.TypeStats.Damage, h.damage));
        }

        [Fact]
        public void ARocketBlastsTheZombiesInItsRadiusButNotTheSquad()
        {
            // The near walker sits 1 unit right of the survivor and the far one 6 units left, with
            // the rocket placed half a unit right.
            var (survivor, near) = ZombieBeside(Start.Scenes.Zombie("walker"), 1f);
            var far = Start.Scenes.Zombie("walker").LeveledPrefabs[0];
            far = GameObjectSingleton<DDPoolFactory>.Instance.Pool.RequestInstance(far.transform).GetComponent<StupidEnemy>();
            far.transform.position = survivor.Position + new Vector3(-6f, 0f, 0f);
            var launcher = Start.Scenes.WeaponTypes().Objects<WeaponTypeSpecification>().Single(w => w.name == "Rocket Launcher");
            // The pool's out parameter hands back the rocket's IShootable so it can be fired
            // directly.
            var rocket = GameObjectSingleton<DDPoolFactory>.Instance.Pool.RequestInstance(launcher.WeaponInformation.BulletPrefab.transform, out IShootable shootable);
            rocket.position = survivor.Position + new Vector3(0.5f, 0f, 0f);

            // A rightward rocket carrying 30 damage dealt by the survivor; the near walker must
            // end fully damaged, the far one and the survivor untouched.
            shootable.ShootBullet(new Collider2D[0], Vector3.right, 10f, new Damage { damage = 30f, dealer = survivor }, 7f);
            EngineLoop.Run(0.3f);

            Assert.True(near.IsCompletelyDamaged);
            Assert.Equal(far.MaxHealth, far.CurrentHealth);
            Assert.Equal(survivor.Character.Stats.MaxHealth, survivor.Character.Stats.CurrentHealth);
        }

        [Fact]
        public void AnInvincibleZombieShrugsOffBulletsButNotUnblockableDamageAndAVulnerableOneTakesMore()
        {
            var (_, zombie) = ZombieBeside(Start.Scenes.Zombie("butcher"), 8f);
            var provider = new object();
            // The provider object is the buff's key: the same instance is passed again to remove
            // it.
            zombie.BuffAccounting.AddBuff(provider, EnemyBuffHandler.BuffTypes.INVINCIBLE, 1f);
            zombie.DealDamage(new Damage { damage = 10f, damageType = DamageType.Bullet });
            Assert.Equal(zombie.MaxHealth, zombie.CurrentHealth);
            // Unblockable damage passes invincibility that stopped the bullet damage just before.
            zombie.DealDamage(new Damage { damage = 10f, damageType = DamageType.Unblockable });
            Assert.Equal(zombie.MaxHealth - 10f, zombie.CurrentHealth);

            zombie.BuffAccounting.RemoveBuff(provider, EnemyBuffHandler.BuffTypes.INVINCIBLE);
            zombie.BuffAccounting.AddBuff(provider, BuffType.VulnerabilitySum, 0.5f);
            zombie.DealDamage(new Damage { damage = 10f });
            // With VulnerabilitySum 0.5, 10 damage becomes 10 × 1.5 = 15; added to the earlier 10
            // that is 25 below maximum.
            Assert.Equal(zombie.MaxHealth - 25f, zombie.CurrentHealth);
        }

        [Fact]
        public void AMacheteHitsTheZombieItTouchesOnceASwing()
        {
            // At 0.8 units the zombie is within the machete's reach.
            var (survivor, zombie) = ZombieBeside(Start.Scenes.Zombie("butcher"), 0.8f);
            foreach (var held in SurvivorManager.Instance.AliveSurvivorsInTeam)
            {
                HoldStill(held);
            }
            Equip(survivor, "Machete");
            var swings = new List<float>();
            survivor.GetComponent<AttackExecuter>().AfterAttack += damage => swings.Add(Time.time);
            var hits = new List<float>();
            zombie.ReceivedDamage += (z, damage) => hits.Add(Time.time);

            var weapon = survivor.Character.Stats.WeaponItemSlot;
            // Calls the melee attack every poll until four swings have been reported or 5 seconds
            // pass; calls between swings are expected to add none.
            EngineLoop.RunUntil(() =>
            {
                weapon.ExecuteMeleeAttack(survivor.Character, zombie.Position);
                return swings.Count == 4;
            }, 5f);
            // Leaves time for the fourth swing's hit to land.
            EngineLoop.Run(0.3f);

            Assert.Equal(4, swings.Count);
            Assert.Equal(4, hits.Count);
            // Zip pairs the nth hit with the nth swing; each hit must follow its swing within 0.2
            // seconds, so every swing hits exactly once.
            Assert.All(hits.Zip(swings), pair => Assert.InRange(pair.First - pair.Second, 0f, 0.2f));
        }

        [Fact]
        public void ASurvivorHeldInPlaceFacesAZombieNearTheEdgeOfItsWeaponsRange()
        {
            var (survivor, zombie) = ZombieBeside(Start.Scenes.Zombie("butcher"), 0f);
            // Skip(1) leaves the first survivor's fight controller free, so it can still turn to
            // face an enemy.
            foreach (var held in SurvivorManager.Instance.AliveSurvivorsInTeam.Skip(1))
            {
                HoldStill(held);
            }
            // Only the autonomous lock and a cleared target: unlike HoldStill, no DisableLocks
            // entry is added.
            survivor.AutonomousLocks.Add(survivor);
            survivor.ForceTarget(null);
            var range = survivor.Character.Stats.WeaponItemSlot.Range;
            // The zombie is placed 0.1 units inside the weapon's range along x.
            zombie.transform.position = survivor.Position + new Vector3(range - 0.1f, 0f, 0f);

            EngineLoop.Run(0.2f);
            Assert.Equal(zombie, survivor.GetComponent<AutoFightController>().CurrentlyFacedEnemy);
            Assert.Empty(EngineLoop.Errors);
        }

        [Fact]
        public void TheReloadBubbleClosesAfterALongReloadEvenWhenAShortOneStartsWhileItIsClosing()
        {
            var (survivor, zombie) = ZombieBeside(Start.Scenes.Zombie("butcher"), 3f);
            foreach (var held in SurvivorManager.Instance.AliveSurvivorsInTeam)
            {
                HoldStill(held);
            }
            // Equips the weapon type and fires at the zombie until the clip count reads -1, for at
            // most 3 seconds.
            WeaponInstance EquipAndFire(string type, params WeaponModSpec[] mods)
            {
                Equip(survivor, type, mods);
                var weapon = survivor.Character.Stats.WeaponItemSlot;
                EngineLoop.RunUntil(() =>
                {
                    weapon.ExecuteRangedAttack(survivor.Character, zombie.Position, 1f, 1f);
                    return weapon.CurrentAmmoInClip == -1;
                }, 3f);
                return weapon;
            }
            // true includes an inactive bubble, which it may be before the first reload.
            var bubble = survivor.GetComponentInChildren<ReloadingInfoBubble>(true);
            var launcher = EquipAndFire("Rocket Launcher");
            // Waits past the rocket's whole reload; the bubble must still be open at that point.
            EngineLoop.Run(launcher.ReloadDuration + 0.1f);
            Assert.True(bubble.IsExpanded);

            // A crossbow with a faster reload than the bubble waits for, fired while it closes.
            Assert.True(EquipAndFire("Crossbow", WeaponTests.Mod("Reload", 0.2f)).ReloadDuration < 1f);
            // One second later, longer than the crossbow's reload, the bubble must have closed.
            EngineLoop.Run(1f);
            Assert.False(bubble.IsExpanded);
        }

        // The survivor stops, goes after nothing and fires at nothing by itself, as if the player held it.
        internal static void HoldStill(CharacterBehaviour survivor)
        {
            // The survivor itself is the key of each lock added here.
            survivor.AutonomousLocks.Add(survivor);
            // This lock on the AutoFightController stops it from choosing or attacking enemies on
            // its own.
            survivor.GetComponent<AutoFightController>().DisableLocks.Add(survivor);
            survivor.ForceTarget(null);
            survivor.Stay();
        }

        // A new weapon of the type, with the mods, found and handed to the survivor in place of its own.
        internal static void Equip(CharacterBehaviour survivor, string type, params WeaponModSpec[] mods)
        {
            // Unlike the rolled weapons elsewhere, the mods are set by hand before the repair.
            var found = new InventoryWeapon(WeaponTests.Type(type), 0, 0);
            found.BuildInformation.ModSpecifications = mods;
            found.Repair(true);
            Start.Scenes.WeaponInventory().AddToInventory(found, true);
            // Single throws unless exactly one other inventory weapon is assigned to the survivor;
            // that one is detached before the new one is assigned.
            Start.Scenes.WeaponInventory().EquipablesInInventory.Cast<InventoryWeapon>().Single(w => w != found && w.CharacterAssignedTo == survivor).Detach();
            found.Assign(survivor);
        }

        // The only zombie on the map, of the type, at the distance to the right of the first
        // survivor once the squad is out on the map.
        internal static (CharacterBehaviour, StupidEnemy) ZombieBeside(ZombieType type, float distance)
        {
            CameraTests.OnTheMap();
            var squad = SurvivorManager.Instance.AliveSurvivorsInTeam;
            // Waits up to 10 seconds until every squad member is visible.
            EngineLoop.RunUntil(() => squad.All(s => s.IsVisible), 10f);
            // The zombie is offset along x from the first survivor; a distance of 0 places it on
            // top of the survivor.
            return (squad[0], SquadTests.Zombie(type, squad[0].Position + new Vector3(distance, 0f, 0f)));
        }
    }
}
