/*
 * Builds the base's reward and monetization objects: the reward display and redeemer, the
 * rewarded-ad TV buttons, the in-app rewarder with one store button per bundle, prestige, and the
 * loot crates. A single PartsRewardType instance is created once and is the reward type behind
 * every bundle made by Bundle, including the crate's contents. The crate reward type is attached
 * to the scavenger pack by appending to that bundle's reward array. Store buttons derive their
 * product ids from their names, and TvButton fills its component while the object is inactive.
 * MonetizeLegacy adds the older elements last.
 */
using System.Linq;
using PS.Games.CrateSystem;
using PS.Games.CrateSystem.LootCrateType;
using UnityEngine;
using UnityEngine.Purchasing;
using UnityEngine.UI;

namespace Start
{
    public static partial class Scenes
    {
        // The base's rewards: the reward redeemer and its display, the TV (rewarded ad) buttons for
        // parts, the in-app rewarder's bundles with a store button each (the scavenger pack holds a
        // crate), the prestige level with its price and button, and the crate manager with the
        // count of unopened crates, the button that shows the next one and the crate opening window.
        static partial void GameMonetize(GameObject camera, RectTransform canvas)
        {
            // The reward root starts inactive, so the display shows nothing until it is switched
            // on.
            var display = UI("Reward Display", canvas, new Vector2(300f, 120f));
            var displayRoot = UI("Reward", display, new Vector2(300f, 120f)).gameObject;
            displayRoot.SetActive(false);
            display.gameObject.AddComponent<RewardDisplayManager>()
                .Set("displayRoot", displayRoot)
                .Set("rewardIcon", UI("Icon", displayRoot.transform, new Vector2(64f, 64f)).gameObject.AddComponent<Image>())
                .Set("amountField", Text("Amount", displayRoot.transform))
                .Set("durationPerReward", 1.5f);
            new GameObject("Reward Redeemer").AddComponent<RewardRedeemerController>();

            // This one parts reward type is shared by the TV watcher and every bundle below.
            var parts = ScriptableObject.CreateInstance<PartsRewardType>().Set("icon", RunBlankSprite());
            parts.name = "Parts Reward";
            var tv = new GameObject("TV Watcher");
            // The TVWatcher lives on the same object and is passed in directly.
            tv.AddComponent<PartsAndScrapTvWatcher>()
                .Set("partsRewardType", parts)
                .Set("tvWatcher", tv.AddComponent<TVWatcher>());
            TvButton<WaveBasedTVWatcherButton>("Wave TV Button", canvas);
            // By its field name the cooldown is 600 seconds, ten minutes.
            var cooldown = ScriptableObject.CreateInstance<ScriptableDuration>().Set("durationInSeconds", 600L);
            // This setup runs inside TvButton while the button object is still inactive, so these
            // fields are filled before it is activated.
            TvButton<TimeBasedWatcherButton>("Timed TV Button", canvas, button => button
                .Set("buttonId", "timed")
                .Set("timeSpan", cooldown)
                .Set("coolDownTime", UI("Cooldown", button.transform, new Vector2(100f, 30f)).gameObject.AddComponent<UnityEngine.UI.Text>())
                .Set("additionalObjectsToActivateWhenAvailable", new[] { UI("Available", button.transform, Vector2.zero).gameObject }));

            // The crate has a single weighted entry, so its only possible content is the 40 parts
            // bundle.
            var crate = ScriptableObject.CreateInstance<CrateRewardType>().Set("icon", RunBlankSprite())
                .Set("possibleRewards", new[] { new WeightedRewardBundleDefinition { Weight = 1, BundleDefinition = Bundle("Crate Parts", parts, 40) } });
            var scavengerPack = Bundle("Scavenger Pack", parts, 250);
            // Append keeps the existing 250 parts reward and adds one crate, so the pack's rewards
            // become 250 parts followed by 1 crate.
            scavengerPack.Rewards = scavengerPack.Rewards.Append(new RewardDefinition { RewardType = crate, Arguments = new RewardArguments { Amount = 1 } }).ToArray();
            var rewarder = new GameObject("In App Rewarder").AddComponent<InAppRewarder>()
                .Set("partRewards", new[] { Bundle("Parts Tier 1", parts, 100), Bundle("Parts Tier 2", parts, 500) })
                .Set("crowbarRewards", new[] { Bundle("Crowbar Tier 1", parts, 50) })
                .Set("scavengerReward", scavengerPack)
                .Set("skinReward", Bundle("Skin Bag", parts, 20));
            // Each store button's product id comes from its name; the lambda passes the tier
            // number to the rewarder.
            InAppButton("Parts Tier 1", canvas, () => rewarder.GivePartTier(1));
            InAppButton("Parts Tier 2", canvas, () => rewarder.GivePartTier(2));
            InAppButton("Crowbar Tier 1", canvas, () => rewarder.GiveCrowbarTier(1));
            InAppButton("Scavenger Pack", canvas, rewarder.GiveScavengerPack);
            InAppButton("Skin Bag", canvas, rewarder.GiveSkinBag);

            // The prestige base price is 1000 parts, as a long.
            var prestige = new GameObject("Prestige").AddComponent<PrestigeManager>().Set("basePartPriceForPrestige", 1000L);
            var price = UI("Prestige Price", canvas, new Vector2(200f, 30f)).gameObject;
            // The Text the price writes to sits on the same object.
            price.AddComponent<PrestigePrice>().Set("prestigePrice", price.AddComponent<UnityEngine.UI.Text>());
            // The lambda ignores whatever TryUpgrade returns.
            Button("Prestige Button", canvas).onClick.AddListener(() => prestige.TryUpgrade());

            // The same crate manager instance is handed to the crate open window below.
            var crates = new GameObject("Loot Crate Manager").AddComponent<LootCrateManager>();
            var count = UI("Crate Count", canvas, new Vector2(200f, 40f)).gameObject;
            count.AddComponent<CrateCountDisplay>().Set("text", count.AddComponent<UnityEngine.UI.Text>());
            var window = UI("Crate Open Window", canvas, new Vector2(800f, 600f));
            window.gameObject.AddComponent<CanvasGroup>();
            window.gameObject.AddComponent<CrateOpenWindow>()
                .Set("button", Button("Open", window))
                .Set("targetTransform", UI("Crate", window, new Vector2(300f, 300f)))
                .Set("crateManager", crates);
            // The crate prefab gets an Animator whose controller holds two clips, "Idle" and
            // "Open".
            var cratePrefab = EngineLoop.NewPrefab("Loot Crate", typeof(RectTransform), typeof(Animator));
            cratePrefab.GetComponent<Animator>().runtimeAnimatorController = new RuntimeAnimatorController { animationClips = new[] { new AnimationClip { name = "Idle" }, new AnimationClip { name = "Open" } } };
            // The LootCrateInstanceRepresentation added to the prefab is what the button receives
            // as its crate prefab.
            Button("Open Crate", canvas).gameObject.AddComponent<OpenCrateButton>().Set("cratePrefab", cratePrefab.AddComponent<LootCrateInstanceRepresentation>());
            MonetizeLegacy(canvas);
        }

        // A store button of an in-app product: the purchase gives its bundle only once it is paid.
        private static void InAppButton(string product, RectTransform canvas, UnityEngine.Events.UnityAction give)
        {
            // Names map to ids by lower-casing and turning spaces into underscores: "Skin Bag"
            // becomes "skin_bag".
            var button = Button(product, canvas).gameObject.AddComponent<IAPButton>();
            button.productId = product.ToLowerInvariant().Replace(' ', '_');
            // The purchased product argument is ignored; the bundle is given only from the
            // purchase-complete event.
            button.onPurchaseComplete.AddListener(_ => give());
        }

        // The base's older mobile parts: the daily part boost with its toggle (which removes itself,
        // as the boost is retired), the news ticker with its messages (hidden until shown), and the
        // year counter that shakes while the parts cover the prestige price.
        private static void MonetizeLegacy(RectTransform canvas)
        {
            // The boost object gets no fields; its toggle representation is created separately
            // below.
            new GameObject("Daily Part Boost").AddComponent<DailyPartBoost>();
            var boost = UI("Daily Boost", canvas, new Vector2(160f, 40f));
            boost.gameObject.AddComponent<DailyPartBoostRepresentation>().Set("dailyBoostRepresentation", UI("Daily Boost Toggle", boost, new Vector2(40f, 40f)).gameObject.AddComponent<Toggle>());

            var messages = ScriptableObject.CreateInstance<LiveTickerMessages>().Set("messages", new[] { "Survivors spotted downtown", "Parts prices are up", "Stay inside after dark" });
            var ticker = UI("Live Ticker", canvas, new Vector2(1920f, 40f));
            var line = UI("Ticker Line", ticker, new Vector2(3000f, 40f));
            // The 3000-wide line is the scroll content inside the 1920-wide ticker, so it is wider
            // than its viewport.
            var scroll = ticker.gameObject.AddComponent<ScrollRect>();
            scroll.content = line;
            // The ticker writes its messages into the Text on the scrolling line.
            ticker.gameObject.AddComponent<LiveTicker>().Set("messages", messages).Set("scroll", scroll).Set("tickerText", line.gameObject.AddComponent<Text>());

            var year = UI("Year Counter", canvas, new Vector2(200f, 60f));
            // The Animator is added with no controller assigned.
            year.gameObject.AddComponent<Animator>();
            year.gameObject.AddComponent<YearCounterState>();
        }

        // A TV button: its screen holds the button, the amount and the parts and scrap icons.
        private static void TvButton<T>(string name, RectTransform canvas, System.Action<T> setup = null) where T : AbstractTvWatcherButton
        {
            // The root stays inactive while components are added and filled, so their Awake runs
            // only at the final SetActive(true), with every field already set.
            var root = UI(name, canvas, new Vector2(160f, 80f)).gameObject;
            root.SetActive(false);
            var screen = UI("Screen", root.transform, new Vector2(160f, 80f));
            // This Button is not handed to any field here.
            screen.gameObject.AddComponent<Button>();
            var button = root.AddComponent<T>()
                .Set("amountText", UI("Amount", screen, new Vector2(80f, 30f)).gameObject.AddComponent<UnityEngine.UI.Text>())
                .Set("representationToActivate", screen.gameObject)
                .Set("partsIcon", UI("Parts", screen, new Vector2(32f, 32f)).gameObject.AddComponent<Image>())
                .Set("scrapIcon", UI("Scrap", screen, new Vector2(32f, 32f)).gameObject.AddComponent<Image>());
            // Setup is optional; the wave button passes none.
            setup?.Invoke(button);
            root.SetActive(true);
        }

        /// <summary>
        /// Every bundle holds exactly one reward of the given type and amount and is named for
        /// lookup.
        /// </summary>
        private static RewardBundleDefinition Bundle(string name, AbstractRewardType type, long amount)
        {
            var bundle = ScriptableObject.CreateInstance<RewardBundleDefinition>();
            bundle.Rewards = new[] { new RewardDefinition { RewardType = type, Arguments = new RewardArguments { Amount = amount } } };
            bundle.name = name;
            return bundle;
        }
    }
}
