/*
 * Exercises the engine plumbing the game builds on: the pre-warmed object pool, self-recreating
 * singletons and the per-type lookup, the per-frame executer behind visibility checks, seeded and
 * forced-probability randomness, scriptable-object list filters, number formatting, the countdown
 * timer, the Unix timestamp and the combo multiplier. Each test drives the engine loop by single
 * frame steps or timed runs and then asserts on the state that results. Tests that change
 * CultureInfo.CurrentCulture restore it in a finally block, so later tests still see the original
 * culture. Private members are read through Start.Fields.Get and set through chained Set calls, so
 * these tests depend on those field names.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using MapObjectCreation;
using Start;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    public class InfraTests : EngineTest
    {
        [Fact]
        public void PreWarmedPoolHandsOutInstancesThatReturnThemselves()
        {
            Load("Game");
            // Takes the prefab of the first pre-pool set on the scene's PreWarmPool. The clone
            // counts below match objects by that prefab's name plus the (Clone) suffix.
            var effect = ((PrePoolSet[])Start.Fields.Get(Find<PreWarmPool>(), "prePoolSets"))[0].prefabToPool.transform;
            var pool = DDPoolFactory.Instance.Pool;
            // Right after loading, three clones exist. One more frame brings six, none of them
            // pooled yet. After 0.2 seconds all ten exist and sit in the pool, so the warm-up
            // spreads creation over several frames.
            Assert.Equal(3, Clones(effect).Length);
            EngineLoop.Step(EngineLoop.FrameTime);
            Assert.Equal(6, Clones(effect).Length);
            Assert.Equal(0, pool.PooledCount(effect));
            EngineLoop.Run(0.2f);
            Assert.Equal(10, Clones(effect).Length);
            Assert.Equal(10, pool.PooledCount(effect));
            // Once the warm-up is done, no OffscreenPoolActivation is left in the scene.
            Assert.Null(Find<OffscreenPoolActivation>());

            // A request takes one instance from the pool and activates it, leaving nine pooled.
            var instance = pool.RequestInstance(effect);
            Assert.True(instance.gameObject.activeSelf);
            Assert.Equal(9, pool.PooledCount(effect));

            // The instance is still active after 0.4 seconds and inactive after 0.6 in total. By
            // then it is back in the pool, which holds ten again, and the next request hands out
            // that same instance.
            EngineLoop.Run(0.4f);
            Assert.True(instance.gameObject.activeSelf);
            EngineLoop.Run(0.2f);
            Assert.False(instance.gameObject.activeSelf);
            Assert.Equal(10, pool.PooledCount(effect));
            Assert.Same(instance, pool.RequestInstance(effect));

            // PerformCooldown, followed by one frame, leaves the pool empty and only one clone in
            // the scene. At that point the instance requested just before was out of the pool.
            Find<PreWarmPool>().PerformCooldown();
            EngineLoop.Step(EngineLoop.FrameTime);
            Assert.Equal(0, pool.PooledCount(effect));
            Assert.Single(Clones(effect));
            Assert.Empty(EngineLoop.Errors);
        }

        [Fact]
        public void SingletonKeepsOneInstanceAndIsRecreatedAfterDestroy()
        {
            // Two components of the same singleton type. After one frame the first keeps Instance
            // and the second component is destroyed.
            var first = new GameObject("First").AddComponent<SingletonLookup>();
            var second = new GameObject("Second").AddComponent<SingletonLookup>();
            EngineLoop.Step(EngineLoop.FrameTime);
            Assert.Same(first, SingletonLookup.Instance);
            // This == uses Unity's null check, which reports the destroyed component as null. The
            // next assertion shows its GameObject was not destroyed with it.
            Assert.True(second == null);
            Assert.False(second.gameObject == null);

            // Once the instance's GameObject is destroyed, reading Instance builds a new object
            // named after the type with a (Singleton) suffix, and later reads return that same
            // object.
            UnityEngine.Object.Destroy(first.gameObject);
            EngineLoop.Step(EngineLoop.FrameTime);
            var created = SingletonLookup.Instance;
            Assert.NotSame(first, created);
            Assert.Equal("[SingletonLookup] (Singleton)", created.name);
            Assert.Same(created, SingletonLookup.Instance);
        }

        [Fact]
        public void PoolFactorySurvivesASceneLoadWhileSceneSingletonsAreRebuilt()
        {
            Load("Game");
            var factory = DDPoolFactory.Instance;
            var lookup = SingletonLookup.Instance;
            // InstanceOfType finds nothing before a Probe exists and finds it afterwards. Even
            // after a second Probe appears and the first is destroyed immediately, it still
            // returns the first one, so the lookup hands back what it stored instead of searching
            // again.
            Assert.Null(lookup.InstanceOfType<Probe>());
            var probe = new GameObject("Probe").AddComponent<Probe>();
            Assert.Same(probe, lookup.InstanceOfType<Probe>());
            new GameObject("Other Probe").AddComponent<Probe>();
            UnityEngine.Object.DestroyImmediate(probe.gameObject);
            Assert.Same(probe, lookup.InstanceOfType<Probe>());

            // Reloading the scene keeps the same DDPoolFactory with no duplicate. The old
            // SingletonLookup is destroyed, and Instance returns a different one.
            Load("Game");
            Assert.Same(factory, DDPoolFactory.Instance);
            Assert.Single(UnityEngine.Object.FindObjectsOfType<DDPoolFactory>());
            Assert.True(lookup == null);
            Assert.NotSame(lookup, SingletonLookup.Instance);
        }

        [Fact]
        public void ExecuterUpdatesRegisteredObjectsEachFrameUntilDisabled()
        {
            Load("Game");
            var go = new GameObject("Crate", typeof(SpriteRenderer));
            // Casting to Vector2 drops z, so the crate sits at the camera's x and y on the sprite
            // plane.
            var inView = (Vector2)Camera.main.transform.position;
            go.transform.position = inView;
            var visible = go.AddComponent<IsVisible>();
            EngineLoop.Step(EngineLoop.FrameTime);
            Assert.True(visible.Visible);

            // Moved far off to the side, the crate counts as not visible after the next frame, so
            // Visible is refreshed every frame.
            go.transform.position = new Vector3(1000f, 0f, 0f);
            EngineLoop.Step(EngineLoop.FrameTime);
            Assert.False(visible.Visible);

            // Back in view but disabled, the flag stays false for a frame, so a disabled component
            // is not updated. Re-enabling it puts it back into the per-frame updates.
            go.transform.position = inView;
            visible.enabled = false;
            EngineLoop.Step(EngineLoop.FrameTime);
            Assert.False(visible.Visible);
            visible.enabled = true;
            EngineLoop.Step(EngineLoop.FrameTime);
            Assert.True(visible.Visible);
        }

        [Fact]
        public void SeededRandomRepeatsItsSequence()
        {
            // An int seed and the same value as a long give the same sequence. A neighbouring seed
            // gives a different one over 20 draws.
            var a = new RandomNumberGeneration.Random(1234);
            var b = new RandomNumberGeneration.Random(1234L);
            var c = new RandomNumberGeneration.Random(1235);
            var first = Enumerable.Range(0, 20).Select(_ => a.Next(0, 100)).ToList();
            Assert.Equal(first, Enumerable.Range(0, 20).Select(_ => b.Next(0, 100)).ToList());
            Assert.NotEqual(first, Enumerable.Range(0, 20).Select(_ => c.Next(0, 100)).ToList());

            // The float overload repeats as well, and draws in [3, 4) stay below 4. b draws once
            // on each pass too, so both generators stay in step for the next comparison.
            for (int i = 0; i < 200; i++)
            {
                Assert.Equal(a.Next(-2.5f, 7.5f), b.Next(-2.5f, 7.5f));
                Assert.InRange(a.Next(3f, 4f), 3f, 3.9999999f);
                b.Next(3f, 4f);
            }
        }

        [Theory]
        [InlineData(0.4f, 3)]
        [InlineData(0.3f, 4)]
        [InlineData(0.15f, 7)]
        public void ForcedProbabilityGrowsWithEachMissUntilAHitIsCertain(float probability, int maxTries)
        {
            // Unity's random state is seeded so the run repeats exactly and the bounds below hold.
            UnityEngine.Random.InitState(7);
            // A key per probability keeps the state of each theory case apart.
            string id = "test-" + probability;
            ForcedProbabilityRandom.ResetRandomProbability(id);
            var tries = new List<int>();
            int count = 0;
            // count is the number of calls since the last hit. Each hit records it and starts
            // counting again.
            for (int i = 0; i < 2000; i++)
            {
                count++;
                if (ForcedProbabilityRandom.RandomProbability(id, probability))
                {
                    tries.Add(count);
                    count = 0;
                }
            }
            // The longest wait for a hit equals maxTries, for example 3 calls at 0.4 or 7 at 0.15.
            // Hits on the first call still come at roughly the base probability, within 0.05.
            Assert.Equal(maxTries, tries.Max());
            Assert.InRange(tries.Count(t => t == 1) / (double)tries.Count, probability - 0.05, probability + 0.05);
        }

        [Fact]
        public void ForcedProbabilityKeepsItsFirstChanceUntilReset()
        {
            UnityEngine.Random.InitState(3);
            const string id = "test-first-chance";
            ForcedProbabilityRandom.ResetRandomProbability(id);
            // The first call after a reset fixes the chance for this id at 0.1, so later calls
            // passing 1.5 can still miss. After another reset, 1.5 is taken as given and every
            // call hits.
            ForcedProbabilityRandom.RandomProbability(id, 0.1f);
            var later = Enumerable.Range(0, 50).Select(_ => ForcedProbabilityRandom.RandomProbability(id, 1.5f)).ToList();
            Assert.Contains(false, later);

            ForcedProbabilityRandom.ResetRandomProbability(id);
            Assert.All(Enumerable.Range(0, 50), _ => Assert.True(ForcedProbabilityRandom.RandomProbability(id, 1.5f)));
        }

        [Theory]
        [InlineData("none", false, "a,b,c")]
        [InlineData("black", false, "a,b,c")]
        [InlineData("black", true, "a,c")]
        [InlineData("white", false, "a,b,c")]
        [InlineData("white", true, "b")]
        [InlineData("black-of-white", true, "")]
        public void ListFiltersPassOnlyWhatTheirListsAllowWhileActive(string filter, bool active, string expected)
        {
            // Besides the three rooms, the database holds a nested RoomList. The expected names
            // show that Objects<RoomDefinition>() skips it.
            var rooms = new[] { Room("a"), Room("b"), Room("c") };
            var database = ScriptableObject.CreateInstance<RoomList>();
            database.Set("objects", new ScriptableObject[] { rooms[0], ScriptableObject.CreateInstance<RoomList>(), rooms[1], rooms[2] });

            var black = ScriptableObject.CreateInstance<BlackListFilter>();
            // The blacklist gets room b twice, and the whitelist holds only b.
            black.Add(new ScriptableObject[] { rooms[1], rooms[1] });
            black.active = active;
            var white = ScriptableObject.CreateInstance<WhiteListFilter>();
            white.whitelist = new ScriptableObject[] { rooms[1] };
            white.active = active;
            white.Set("input", database);
            // none reads the database directly, while black and white each filter the database.
            // black-of-white puts the blacklist on top of the whitelist, so when active only b
            // passes the first filter and the second removes it. Inactive filters pass their input
            // through unchanged.
            AbstractScriptableObjectList list = filter switch
            {
                "black" => black.Set("input", database),
                "white" => white,
                "black-of-white" => black.Set("input", white),
                _ => database
            };

            Assert.Equal(expected, string.Join(",", list.Objects<RoomDefinition>().Select(r => r.name)));
        }

        [Fact]
        public void BlackListRemoveUnlistsAnObjectAddedTwice()
        {
            var room = Room("a");
            var database = ScriptableObject.CreateInstance<RoomList>().Set("objects", new ScriptableObject[] { room });
            var black = ScriptableObject.CreateInstance<BlackListFilter>().Set("input", database);
            black.active = true;
            // Adding the same room twice and removing it once lets it through again, so the
            // blacklist does not count repeats.
            black.Add(room);
            black.Add(room);
            Assert.Empty(black.Objects<RoomDefinition>());
            black.Remove(new ScriptableObject[] { room });
            Assert.Same(room, black.Objects<RoomDefinition>().Single());
        }

        [Theory]
        [InlineData("", 2.04f, "2")]
        [InlineData("", 2.36f, "2.4")]
        [InlineData("", 12f, "12")]
        [InlineData("", -1.26f, "-1.3")]
        [InlineData("", 0.04f, "0")]
        [InlineData("de-DE", 2.36f, "2,4")]
        public void RoundingKeepsOneDecimalWithoutTrailingZeros(string culture, float value, string expected)
        {
            // The empty name selects the invariant culture. The previous culture is restored in
            // finally so other tests are not affected.
            var previous = CultureInfo.CurrentCulture;
            CultureInfo.CurrentCulture = new CultureInfo(culture);
            try
            {
                // Rounds to one decimal and drops a trailing .0. For example, 2.04 gives 2, 2.36
                // gives 2.4, -1.26 gives -1.3 and 0.04 gives 0, while de-DE writes 2,4 with a
                // comma.
                Assert.Equal(expected, value.RoundNumberToString());
            }
            finally
            {
                CultureInfo.CurrentCulture = previous;
            }
        }

        [Theory]
        [InlineData(12345.6f, "12,346")]
        [InlineData(999.4f, "999")]
        [InlineData(-1234.6f, "-1,235")]
        [InlineData(1000000f, "1,000,000")]
        public void NumberToStringRoundsToWholeNumbersWithSeparators(float value, string expected)
        {
            var previous = CultureInfo.CurrentCulture;
            // Under de-DE the output still uses commas as thousands separators, so Format does not
            // follow the current culture's grouping. Values round to whole numbers, so 12345.6
            // becomes 12,346 and 999.4 becomes 999.
            CultureInfo.CurrentCulture = new CultureInfo("de-DE");
            try
            {
                Assert.Equal(expected, NumberToString.Format(value));
            }
            finally
            {
                CultureInfo.CurrentCulture = previous;
            }
        }

        [Theory]
        [InlineData("run", "3,2,1,0")]
        [InlineData("restart", "3,2,3,2,1,0")]
        [InlineData("cancel", "3,2")]
        public void TimeoutTimerCountsDownEachSecondToZero(string action, string expected)
        {
            // maxTime 3 with one report per second. run gives 3,2,1,0. Restarting at 1.5 seconds
            // counts from 3 again, and cancelling at 1.5 seconds stops after 2.
            var timer = new TimeoutTimer().Set("maxTime", 3);
            var reported = new List<int>();
            timer.OnTimerUpdated += reported.Add;
            timer.StartTimeoutRoutine();
            EngineLoop.Run(1.5f);
            if (action == "restart")
            {
                timer.StartTimeoutRoutine();
            }
            else if (action == "cancel")
            {
                timer.CancelTimeoutRoutine();
            }
            EngineLoop.Run(5f);
            Assert.Equal(expected, string.Join(",", reported));
            // In every case AttemptTime matches the last value reported.
            Assert.Equal(reported.Last(), timer.AttemptTime);
        }

        [Fact]
        public void UnixTimestampCountsUtcSecondsSinceTheEpoch()
        {
            // Two millisecond readings around the call, with a millisecond of slack, check that
            // the value is in seconds and in UTC; a local-time offset would fall far outside the
            // range.
            double before = DateTimeOffset.UtcNow.ToUnixTimeMilliseconds() / 1000.0;
            double stamp = UnixTime.getUnixTimestamp();
            double after = DateTimeOffset.UtcNow.ToUnixTimeMilliseconds() / 1000.0;
            Assert.InRange(stamp, before - 0.001, after + 0.001);
        }

        [Fact]
        public void MultiplierClimbsWithinItsCooldownAndFallsBackAfter()
        {
            // With a 1 second cooldown, three increases 0.6 seconds apart each land inside the
            // window and lift the value from 1 to 4. Another 0.6 seconds with no increase drops it
            // back to 1, and MultiplierReset reports 4 as the value it fell from.
            var multiplier = new GameObject("Combo").AddComponent<Multiplier>().Set("coolDown", 1f);
            float resetFrom = 0f;
            multiplier.MultiplierReset += last => resetFrom = last;
            for (int i = 0; i < 3; i++)
            {
                multiplier.increaseMultiplier();
                EngineLoop.Run(0.6f);
            }
            Assert.Equal(4f, multiplier.Value);

            EngineLoop.Run(0.6f);
            Assert.Equal(1f, multiplier.Value);
            Assert.Equal(4f, resetFrom);
        }

        /// <summary>
        /// Finds clones by the name Unity gives instantiated copies, inactive ones included.
        /// </summary>
        private static Transform[] Clones(Transform prefab)
        {
            return UnityEngine.Object.FindObjectsOfType<Transform>(true).Where(t => t.name == prefab.name + "(Clone)").ToArray();
        }

        /// <summary>
        /// An empty component type, used only as a key for the per-type lookup.
        /// </summary>
        public class Probe : MonoBehaviour
        {
        }

        /// <summary>
        /// Room definitions get names so that filtered lists can be compared as name strings.
        /// </summary>
        private static RoomDefinition Room(string name)
        {
            var room = ScriptableObject.CreateInstance<RoomDefinition>();
            room.name = name;
            return room;
        }
    }
}
