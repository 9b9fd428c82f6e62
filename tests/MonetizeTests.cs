/*
 * Checks how parts are earned and spent: TV ad buttons, in-app bundles, loot crates and buying
 * prestige. Each test loads the Game scene, then clicks through Start.Scenes, which is aliased
 * here as Scenes. The Parts and Shown properties are read again at every use, so the tests compare
 * the balance and the reward popup's amount before and after each step. Paying only works after
 * IAPButton.AcceptPaymentsForTest, which lets one test show that an unpaid click gives nothing.
 */
using System.Linq;
using PS.Games.CrateSystem;
using PS.SaveX;
using TMPro;
using UnityEngine;
using UnityEngine.Purchasing;
using UnityEngine.UI;
using Xunit;
using Scenes = Start.Scenes;

namespace Game.Tests
{
    public class MonetizeTests : EngineTest
    {
        /// <summary>
        /// Evaluated on every read, so a value stored in a local such as before stays fixed while
        /// this one follows the balance.
        /// </summary>
        private static float Parts => GameBalance.Instance.PartsBalance.Amount;

        /// <summary>
        /// Text of the amount label under the reward display's Reward child, which shows the reward
        /// just given.
        /// </summary>
        private static string Shown => Find<RewardDisplayManager>().transform.Find("Reward/Amount").GetComponent<TextMeshProUGUI>().text;

        [Fact]
        public void TheTvButtonGivesItsPartsOnlyAfterAWatchedAdAndHidesForTheRestOfTheWave()
        {
            Load("Game");
            var screen = Find<WaveBasedTVWatcherButton>().transform.Find("Screen");
            // Half a second lets the button fill in its reward label.
            EngineLoop.Run(0.5f);
            Assert.Equal("+1", screen.Find("Amount").GetComponent<UnityEngine.UI.Text>().text);
            var before = Parts;

            // Clicking the screen stands for a fully watched ad, after which the part is credited.
            Scenes.Click(screen);
            EngineLoop.Run(0.5f);
            Assert.Equal(before + 1, Parts);
            Assert.Equal("+1", Shown);
            Assert.False(screen.gameObject.activeSelf);
            // Single fails if the watch logged no analytics event or more than one.
            var analytics = GameAnalyticsHelper.Events.Single();
            Assert.Equal(("parts", 1f, "tv_reward", "wave"), (analytics.Currency, analytics.Amount, analytics.ItemType, analytics.ItemId));

            // The button comes back with the next wave; the short run after the wave starts gives
            // it a frame to reappear.
            Scenes.ClickStartWave();
            EngineLoop.RunUntil(() => RAGameManager.FindInstance().WaveInfo.IsWaveRunning, 30f);
            EngineLoop.Run(0.1f);
            Assert.True(screen.gameObject.activeSelf);
            Assert.Empty(EngineLoop.Errors);
        }

        [Fact]
        public void TheTimedTvButtonWaitsOutItsCooldownAfterAWatch()
        {
            Load("Game");
            var timed = Find<TimeBasedWatcherButton>().transform;
            var cooldown = timed.Find("Cooldown").gameObject;
            EngineLoop.Run(0.5f);
            Assert.False(cooldown.activeSelf);
            Assert.True(timed.Find("Available").gameObject.activeSelf);

            Scenes.Click(timed.Find("Screen"));
            EngineLoop.Run(0.5f);
            Assert.True(cooldown.activeSelf);
            // The cooldown text starts at "09:" right after a watch, so the countdown begins below
            // ten minutes.
            Assert.StartsWith("09:", cooldown.GetComponent<UnityEngine.UI.Text>().text);
            Assert.False(timed.Find("Available").gameObject.activeSelf);
            // The true argument also finds the button when it sits on an inactive child.
            Assert.False(timed.GetComponentInChildren<Button>(true).enabled);
        }

        [Fact]
        public void AnInAppBundleIsGivenOnlyForAPaidPurchaseAndTheFirstAlsoGivesTheSkinBag()
        {
            Load("Game");
            var rewarder = Find<InAppRewarder>();
            var before = Parts;
            var purchases = 0;
            rewarder.PurchasedInApp += () => purchases++;

            // Payments are not accepted yet, so the click grants no parts and raises no
            // PurchasedInApp event.
            Scenes.Click(GameObject.Find("Parts Tier 2"));
            Assert.Equal((before, 0), (Parts, purchases));
            // A failed purchase leaves the first-purchase flag untouched.
            Assert.True(InAppRewarder.CheckIfFirstPurchase());

            IAPButton.AcceptPaymentsForTest();
            Scenes.Click(GameObject.Find("Parts Tier 2"));
            // The first paid bundle adds 520 parts in all.
            Assert.Equal(before + 520, Parts);
            Assert.False(InAppRewarder.CheckIfFirstPurchase());
            // The reward display shows the 500 first; after 1.6 seconds it moves on to the
            // remaining 20.
            Assert.Equal("+500", Shown);
            EngineLoop.Run(1.6f);
            Assert.Equal("+20", Shown);

            Scenes.Click(GameObject.Find("Scavenger Pack"));
            // The pack adds 250 more (770 - 520), and the event has now fired once per paid
            // purchase.
            Assert.Equal(before + 770, Parts);
            Assert.Equal(2, purchases);
        }

        [Fact]
        public void TheCrateWindowOpensTheCrateAfterItsOpenAnimationAndGivesItsBundle()
        {
            Load("Game");
            var manager = Find<LootCrateManager>();
            var count = Find<CrateCountDisplay>().GetComponent<UnityEngine.UI.Text>();
            IAPButton.AcceptPaymentsForTest();
            Scenes.Click(GameObject.Find("Scavenger Pack"));
            // The pack holds a crate, which waits unopened until the window opens it.
            Assert.Equal("1 unopened crates", count.text);
            // Five seconds lets the purchase reward popups finish before the crate window is used.
            EngineLoop.Run(5f);

            var window = Find<CrateOpenWindow>();
            var button = window.transform.Find("Open");
            Scenes.Click(GameObject.Find("Open Crate"));
            // The crate is drawn in the window at zero scale, in its Idle state, until the first
            // press.
            var shown = window.GetComponentInChildren<LootCrateInstanceRepresentation>();
            var animator = shown.GetComponent<Animator>();
            Assert.Equal("Idle", animator.currentStateName);
            Assert.Equal(Vector3.zero, shown.transform.localScale);
            var before = Parts;
            // The first press only brings the crate in to full scale; it is still Idle and not
            // opened.
            Scenes.Click(button);
            EngineLoop.Run(2.5f);
            Assert.Equal("Idle", animator.currentStateName);
            Assert.Equal(Vector3.one, shown.transform.localScale);

            // The open clip plays, then the crate opens half a second plus its clip count plus one later.
            Scenes.Click(button);
            // The second press starts the Open clip straight away.
            Assert.Equal("Open", animator.currentStateName);
            EngineLoop.Run(2f);
            // Two seconds in, the crate is still listed; by three seconds it is gone and its 40
            // parts are paid.
            Assert.Single(manager.LootCrates);
            EngineLoop.Run(1f);
            Assert.Empty(manager.LootCrates);
            Assert.Equal(before + 40, Parts);
            Assert.Equal("0 unopened crates", count.text);
            Assert.Equal("+40", Shown);
            EngineLoop.Run(2.5f);
            // The window shrinks itself away 2.5 seconds after the reward.
            Assert.Equal(Vector3.zero, window.transform.localScale);
            Assert.Empty(EngineLoop.Errors);
        }

        [Fact]
        public void PrestigeIsBoughtWithPartsAndKeptInTheSave()
        {
            Load("Game");
            var prestige = Find<PrestigeManager>();
            var price = Find<PrestigePrice>().GetComponent<UnityEngine.UI.Text>();
            // One frame step lets the price label show its first value.
            EngineLoop.Step(EngineLoop.FrameTime);
            Assert.Equal("1000", price.text);
            // Empties the balance. The cast to long drops any fraction, so a balance of 10.5 would
            // keep 0.5.
            GameBalance.Instance.ReduceAmount(new GameBalance.GameEconomyAmount { Parts = (long)Parts });

            // 999 is one short of the 1000 price, so the click must not buy the level.
            GameBalance.Instance.AddAmount(new GameBalance.GameEconomyAmount { Parts = 999 });
            Scenes.Click(GameObject.Find("Prestige Button"));
            Assert.Equal(0, prestige.CurrentPrestigeLevel);
            GameBalance.Instance.AddAmount(new GameBalance.GameEconomyAmount { Parts = 1 });
            Scenes.Click(GameObject.Find("Prestige Button"));
            Assert.Equal(1, prestige.CurrentPrestigeLevel);
            // The purchase spends the whole 1000, leaving zero.
            Assert.Equal(0f, Parts);
            // The level is written to the encrypted save under "prestige_level"; 0 is returned
            // when the key is absent.
            Assert.Equal(1, SaveFactory.CryptedSaveFile.GetInt("prestige_level", 0));
            // The next level is priced at 2440.
            Assert.Equal("2440", price.text);
        }
    }
}
