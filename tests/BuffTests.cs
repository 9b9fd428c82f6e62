/*
 * Checks buff accounting three ways. A gas zombie's cloud poisons survivors in pulses and zeroes
 * their speed for a moment. A gas tank on the map costs parts and freezes zombies while making
 * them more vulnerable. A bare BuffAccounting keeps one value per provider and reads a sum and a
 * product over them. The engine tests advance EngineLoop time and finish by asserting that no
 * errors were logged.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    public class BuffTests : EngineTest
    {
        [Fact]
        public void AGasCloudPulsesPoisonOnTheSurvivorInsideAndEachHitStopsItForAMoment()
        {
            // Frozen, as an ice bullet leaves it, the zombie only lobs its gas and never bites.
            var (_, zombie) = CombatTests.ZombieBeside(Start.Scenes.Zombie("gas_zombie"), 12f);
            // The test instance is the provider key, and the test never removes this buff, so the
            // zombie stays frozen for the whole run.
            zombie.BuffAccounting.AddBuff(this, (int)BuffType.MovementSpeed, 0f);
            // Each record keeps the survivor's speed factor at the moment of the hit, and the gap
            // between the survivor's collider edge and the cloud's edge. A gap of zero or less
            // means the two overlapped.
            var poison = new List<(CharacterBehaviour survivor, float time, float speed, float distance)>();
            foreach (var survivor in SurvivorManager.Instance.AliveSurvivorsInTeam)
            {
                CombatTests.HoldStill(survivor);
                survivor.ReceivedDamage += (s, damage) =>
                {
                    if (damage.damageType == DamageType.Poison)
                    {
                        // The cloud is looked up when the damage arrives, because it only exists
                        // once the zombie has lobbed its gas.
                        var cloud = Object.FindObjectOfType<ApplyPoisonWhileActive>();
                        poison.Add((survivor, Time.time, survivor.BuffAccounting.ReadBuffProduct(BuffType.SpeedFactor),
                            Vector2.Distance(cloud.transform.position, survivor.Position) - cloud.EffectRadius - survivor.GetComponent<CircleCollider2D>().radius));
                    }
                };
            }

            // Stops once the first poisoned survivor has taken two ticks, which is enough to
            // measure one pulse interval. The 15 s is the timeout.
            EngineLoop.RunUntil(() => poison.Count > 0 && poison.Count(p => p.survivor == poison[0].survivor) >= 2, 15f);
            var poisoned = poison[0].survivor;
            var ticks = poison.Where(p => p.survivor == poisoned).Select(p => p.time).ToArray();
            // Pulses are expected half a second apart, give or take 0.05 s.
            Assert.InRange(ticks[1] - ticks[0], 0.45f, 0.55f);
            Assert.All(poison, p => Assert.True(p.distance <= 0f));
            // The stop is already in effect when the first tick's damage is reported.
            Assert.Equal(0f, poison[0].speed);
            // 0.3 s is shorter than the 0.5 s pulse gap, so no new tick can land before the speed
            // is checked. The stop therefore lasts under 0.3 s.
            EngineLoop.Run(0.3f);
            Assert.Equal(1f, poisoned.BuffAccounting.ReadBuffProduct(BuffType.SpeedFactor));
            EngineLoop.Run(4f);
            Assert.Null(Object.FindObjectOfType<ApplyPoisonWhileActive>());
            Assert.Empty(EngineLoop.Errors);
        }

        [Fact]
        public void TheGasTankWorkedOnTheMapFreezesEveryZombieUntilItsGasEnds()
        {
            WaveTests.StartWave();
            EngineLoop.Run(3f);
            var tank = (EventBasedActivatable)Object.FindObjectOfType<ActivatableSpawner>().ActivatableWithId("gas_tank");
            // The extra 20 parts ensure the balance can cover the tank's cost.
            GameBalance.Instance.PartsBalance.AddAmount(20f);
            var parts = GameBalance.Instance.PartsBalance.Amount;
            // The query is lazy, so every assertion below re-reads the zombies that are alive at
            // that moment.
            var zombies = KillObserver.Instance.AllStupidEnemies.Where(z => !z.IsCompletelyDamaged);
            Assert.NotEmpty(zombies);

            // The first click shows the tank's cost, the second works it and pays it once.
            Start.Scenes.ClickOnMap(tank.transform.position);
            EngineLoop.Run(1f);
            Assert.All(zombies, z => Assert.Equal(1f, z.BuffAccounting.ReadBuffProduct(BuffType.SpeedFactor)));
            Assert.Equal(parts, GameBalance.Instance.PartsBalance.Amount);
            Start.Scenes.ClickOnMap(tank.transform.position);
            EngineLoop.Run(1f);
            // A single payment of 5 parts, even though the tank was clicked twice.
            Assert.Equal(parts - 5f, GameBalance.Instance.PartsBalance.Amount);
            Assert.All(zombies, z => Assert.Equal(0f, z.BuffAccounting.ReadBuffProduct(BuffType.SpeedFactor)));
            // Vulnerability is read as a sum, so 0.5 here is this tank's share alone.
            Assert.All(zombies, z => Assert.Equal(0.5f, z.BuffAccounting.ReadBuffSum(BuffType.VulnerabilitySum)));

            // After 6 s the gas has ended, and both buffs read neutral again: a product of 1 and a
            // sum of 0.
            EngineLoop.Run(6f);
            Assert.All(zombies, z => Assert.Equal(1f, z.BuffAccounting.ReadBuffProduct(BuffType.SpeedFactor)));
            Assert.All(zombies, z => Assert.Equal(0f, z.BuffAccounting.ReadBuffSum(BuffType.VulnerabilitySum)));
            Assert.Empty(EngineLoop.Errors);
        }

        [Fact]
        public void EachProviderHoldsOneValuePerBuffAndReadsSumAndProductOverAll()
        {
            var buffs = new BuffAccounting();
            object first = new object(), second = new object();
            // With no providers, the sum starts at 0 and the product at 1.
            Assert.Equal(0f, buffs.ReadBuffSum((int)BuffType.SpeedFactor));
            Assert.Equal(1f, buffs.ReadBuffProduct((int)BuffType.SpeedFactor));

            buffs.AddBuff(first, (int)BuffType.SpeedFactor, 2f);
            // The same provider sets the buff again, and its 2 is replaced rather than added to.
            // Sum: 0.5 + 3 = 3.5. Product: 0.5 × 3 = 1.5.
            buffs.AddBuff(first, (int)BuffType.SpeedFactor, 0.5f);
            buffs.AddBuff(second, (int)BuffType.SpeedFactor, 3f);
            Assert.Equal(3.5f, buffs.ReadBuffSum((int)BuffType.SpeedFactor));
            Assert.Equal(1.5f, buffs.ReadBuffProduct((int)BuffType.SpeedFactor));

            // Removing the second provider leaves only the first one's 0.5.
            buffs.RemoveBuff(second, (int)BuffType.SpeedFactor);
            Assert.Equal(0.5f, buffs.ReadBuffProduct((int)BuffType.SpeedFactor));
        }
    }
}
