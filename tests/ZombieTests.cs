/*
 * Runs the game scene and its waves for real engine time to check zombie spawning, spawn caps,
 * threat growth, bosses and special zombie behaviour. The tests hook EnemySpawnObserver and
 * KillObserver events to record what spawned and who killed what. Helpers from WaveTests,
 * CombatTests and SquadTests start waves, return by truck and place zombies beside a survivor.
 * Most checks wait on a condition through EngineLoop.RunUntil with a time limit, then assert on
 * the scene, and several require EngineLoop.Errors to be empty at the end.
 */
using System.Collections.Generic;
using System.Linq;
using TMPro;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    public class ZombieTests : EngineTest
    {
        [Fact]
        public void ZombiesComeAtDayAndStrongerAtNightAndTheSquadsKillsAreReported()
        {
            Load("Game");
            var game = RAGameManager.FindInstance();
            // Shortening the time to night to 20 seconds lets the run reach night well inside the
            // 60 second limit below.
            game.TimeUntilNight = 20f;
            var spawned = new List<IDamagable>();
            // Both handlers are attached before the wave starts, so every spawn and kill is
            // recorded.
            EnemySpawnObserver.Instance.SpawnedDamagable += spawned.Add;
            var kills = new List<IDamageDealer>();
            KillObserver.Instance.DestroyedDamagable += (zombie, dealer) => kills.Add(dealer);
            Start.Scenes.ClickStartWave();
            EngineLoop.RunUntil(() => game.IsNight(), 60f);

            Assert.NotEmpty(spawned);
            Assert.All(spawned.OfType<StupidEnemy>(), z => Assert.NotNull(z.TypeStats));
            // After 25 more seconds of night, some tracked zombie must be above level 1.
            EngineLoop.Run(25f);
            Assert.Contains(KillObserver.Instance.AllStupidEnemies, z => z.Level > 1);
            // The squad wanders and shoots the zombies that come near it.
            Assert.Contains(kills, dealer => SurvivorManager.Instance.AliveSurvivorsInTeam.Contains(dealer));
            Assert.Empty(EngineLoop.Errors);
        }

        [Fact]
        public void TheSpawnerNeverHasMoreZombiesAliveThanItsCapAndAWonWaveClearsThem()
        {
            WaveTests.StartWave();
            // Every wandering zombie of the started wave must lie inside the generated map's
            // bounds.
            Assert.All(Object.FindObjectsOfType<WanderingZombie>(), z => Assert.True(Find<MapGeneration.MapGenerationCoordinator>().MapBounds.Contains(z.transform.position)));
            var spawner = Object.FindObjectsOfType<ProgressBasedZombieSpawner>().Single(s => s.name.Contains("Normal"));
            // A request for 100 zombies returns only as many as the spawner's cap allows, so a
            // further request for one yields none.
            var zombies = spawner.SpawnZombies(100).ToArray();
            Assert.NotEmpty(zombies);
            Assert.Empty(spawner.SpawnZombies(1));
            // Killing one zombie with 1000 damage frees a single place, so a request for five
            // returns exactly one.
            zombies[0].GetComponent<StupidEnemy>().DealDamage(new Damage { damage = 1000f });
            Assert.Single(spawner.SpawnZombies(5));

            // Returning by truck ends the wave as won, and afterwards no StupidEnemy may remain,
            // either tracked or in the scene.
            WaveTests.ReturnByTruck();
            Assert.Empty(KillObserver.Instance.AllStupidEnemies);
            Assert.Empty(Object.FindObjectsOfType<StupidEnemy>());
        }

        [Fact]
        public void TheThreatRisesBeforeEveryFifthWaveWithAPopUpOfTheNewZombieTypeThatPausesUntilContinued()
        {
            var game = WaveTests.StartWave();
            var available = Find<AvailableZombieManager>();
            var first = available.SelectedZombieTypes.Single().ZombieType;
            // With the wave number at 4, returning by truck is expected to raise the threat level
            // to 5 and pause the game behind the bubble.
            game.WaveInfo.WaveNumber = 4;
            // An ordinary map: a rare one adds a threat after each of its waves.
            var mission = (MapMission)game.MissionManager.SelectedMission;
            // The settings are read, changed and assigned back whole through the MapSettings
            // property.
            var settings = mission.MapSettings;
            settings.isRare = false;
            mission.MapSettings = settings;
            WaveTests.ReturnByTruck();
            EngineLoop.Run(1f);

            Assert.Equal(5, ZombieThreatManager.Instance.ZombieThreatLevel);
            Assert.True(PauseManager.Instance.Paused);
            var bubble = Find<ZombieStrengthenInfoBubble>();
            // The new level shown is 6, one above the threat level of 5.
            Assert.Equal("1", Text(bubble, "Old Level"));
            Assert.Equal("6", Text(bubble, "New Level"));
            // Exactly one newest zombie type must exist, it must differ from the single type
            // selected at the start of the wave, and its name must appear in the bubble.
            var added = available.NewestZombieTypes.Single().ZombieType;
            Assert.NotEqual(first, added);
            Assert.Equal(added.Name, Text(bubble, "Names"));
            // The first two marker images, in child order, are expected to be red and then gray.
            Assert.Equal(new[] { Color.red, Color.gray }, bubble.GetComponentsInChildren<UnityEngine.UI.Image>().Where(i => i.name.StartsWith("Marker")).Take(2).Select(i => i.color));

            Start.Scenes.DismissThreatBubble();
            EngineLoop.Run(1f);
            Assert.False(PauseManager.Instance.Paused);
            Assert.Empty(EngineLoop.Errors);
        }

        [Fact]
        public void TheBossComesAtASpawnPointWhenItsMissionsWaveStartsAndItsKillIsRated()
        {
            Load("Game");
            var game = RAGameManager.FindInstance();
            Start.Scenes.Click(Find<StartButton>().GetActiveButton());
            var panel = Find<MissionsPanel>();
            // Waits until the missions panel has cards and its CanvasGroup is interactable, so the
            // card click below lands on a working panel.
            EngineLoop.RunUntil(() => panel.SpawnedItems.Count > 0 && panel.GetComponent<CanvasGroup>().interactable, 10f);
            var card = (MissionCard)panel.SpawnedItems[0];
            ((MapMission)card.Mission).PickedModifierEvent = Start.Scenes.ZombieBoss();
            Start.Scenes.Click(card.MyButton);
            Assert.Null(Find<ZombieBoss>());

            EngineLoop.RunUntil(() => game.WaveInfo.IsWaveRunning, 30f);
            var boss = Find<ZombieBoss>();
            var spawns = Find<ProgressBasedZombieSpawner>().SpawnPoints;
            // The boss must appear within 3 units of one of the spawner's spawn points.
            Assert.Contains(spawns, p => Vector2.Distance(p.position, boss.Position) < 3f);
            // The boss level is one above the threat level, so a threat level of 5 gives level 6.
            Assert.Equal(1 + ZombieThreatManager.Instance.ZombieThreatLevel, boss.Level);
            // The slow boss follows the wandering squad until they meet and the squad shoots it; the
            // squad holds out until then, however the night goes.
            foreach (var survivor in SurvivorManager.Instance.AliveSurvivorsInTeam)
            {
                survivor.BuffAccounting.AddBuff(survivor, (int)BuffType.Invincible, 1f);
            }
            EngineLoop.RunUntil(() => boss.IsCompletelyDamaged, 180f);
            // The game's runRater field is fetched by name, and it must hold a kill rating whose
            // count is 1, which is the boss.
            var rating = (RunRater)Start.Fields.Get(game, "runRater");
            Assert.Contains(rating.OrderedRatables, r => r is KillRatingPoints k && k.Count == 1);
        }

        [Fact]
        public void TheFrankensteinShedsALimbThatShieldsItUntilKilledTheBurgerBossCallsWalkersAsItLosesHealthAndALeaperKeepsItsWoundsThroughItsJumps()
        {
            // The frankenstein is placed 8 units from a survivor, and every survivor is held still
            // so that distances stay fixed.
            var (survivor, boss) = CombatTests.ZombieBeside(Start.Scenes.Zombie("frankenstein"), 8f);
            foreach (var held in SurvivorManager.Instance.AliveSurvivorsInTeam)
            {
                CombatTests.HoldStill(held);
            }
            // Damage of 40% of max health must make the boss shed a CrateZombie limb within 0.2
            // seconds.
            boss.DealDamage(new Damage { damage = boss.MaxHealth * 0.4f });
            EngineLoop.Run(0.2f);
            var limb = Find<CrateZombie>();
            Assert.NotNull(limb);
            var health = boss.CurrentHealth;
            boss.DealDamage(new Damage { damage = 10f });
            // While the limb lives, a 10-damage hit leaves the boss's health unchanged.
            Assert.Equal(health, boss.CurrentHealth);
            var crates = Object.FindObjectsOfType<LootableCrate>().Length;
            limb.DealDamage(new Damage { damage = 1000f });
            EngineLoop.Run(0.2f);
            // Killing the limb adds exactly one LootableCrate, and afterwards the boss takes the
            // full 10 damage.
            Assert.Equal(crates + 1, Object.FindObjectsOfType<LootableCrate>().Length);
            boss.DealDamage(new Damage { damage = 10f });
            Assert.Equal(health - 10f, boss.CurrentHealth);

            var burger = SquadTests.Zombie(Start.Scenes.Zombie("burger_boss"), survivor.Position + new Vector3(8f, 0f, 0f));
            EngineLoop.Run(0.2f);
            var called = new List<IDamagable>();
            EnemySpawnObserver.Instance.SpawnedDamagable += called.Add;
            burger.DealDamage(new Damage { damage = burger.MaxHealth * 0.5f });
            EngineLoop.Run(0.2f);
            var total = burger.GetComponent<SpawnZombiesUntilDestruction>().ProgressiveNumberOfEnemies;
            // Half the burger's health is expected to call half its ProgressiveNumberOfEnemies
            // within 2 units, using integer division. For example, a total of 9 gives 4.
            Assert.Equal(total / 2, called.OfType<StupidEnemy>().Count(z => Vector2.Distance(z.Position, burger.Position) < 2f));

            // The leaper is made at level 3 and wounded by 100 damage before it jumps.
            var leaper = SquadTests.Zombie(Start.Scenes.Zombie("leaper"), survivor.Position + new Vector3(6f, 0f, 0f), 3);
            leaper.DealDamage(new Damage { damage = 100f });
            var wounded = leaper.CurrentHealth;
            var jumped = false;
            // jumped latches true once the leaper is disabled, so the wait ends only when it has
            // been disabled and then enabled again, which is one full jump.
            EngineLoop.RunUntil(() => (jumped |= !leaper.enabled) && leaper.enabled, 15f);
            Assert.True(jumped);
            Assert.Equal(3, leaper.Level);
            // After the jump its health must still lie between 1 and its wounded value: it is
            // alive and not healed.
            Assert.InRange(leaper.CurrentHealth, 1f, wounded);
            Assert.Empty(EngineLoop.Errors);
        }

        private static string Text(Component root, string name)
        {
            // Searches inactive children too, and Single requires exactly one text object with
            // that name.
            return root.GetComponentsInChildren<TextMeshProUGUI>(true).Single(t => t.name == name).text;
        }
    }
}
