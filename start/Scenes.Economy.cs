/*
 * Builds the run's economy objects in code: a currency panel holding three balance overviews, a
 * food forecast bubble, world-space feedback emitters, a feeding effect and three base stockpiles.
 * Each component is configured by naming its fields through Set, which returns the component so
 * calls chain. Some wiring needs objects of the loaded run, such as the game manager's save and
 * persistency and the balance transfer component. That part is deferred through RunOnLoaded to
 * EconomyWiring, which receives the feeding effect and balance origin made here.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.EventSystems;
using Object = UnityEngine.Object;

namespace Start
{
    public static partial class Scenes
    {
        // The run's economy: the currency panel with the parts, food and tools overviews and the
        // food forecast, the feeding of the squad once the truck is back, the flying icons of the
        // balance transfer, and the gain, loss and starved marks over the world.
        static partial void GameEconomy(GameObject camera, RectTransform canvas)
        {
            // The panel gets its own Canvas, and the CurrencyPanel's hiding group is a CanvasGroup
            // on this same object, so it covers the three overviews parented below.
            var panel = UI("Currency Panel", canvas, new Vector2(600f, 80f)).gameObject;
            panel.AddComponent<Canvas>();
            panel.AddComponent<CurrencyPanel>().Set("hidingCanvasGroup", panel.AddComponent<CanvasGroup>());
            EconomyOverview<GameBalanceOverview>("Parts", panel.transform);
            var food = EconomyOverview<FoodBalanceOverview>("Food", panel.transform);
            // Only the tools overview gets HideIfNeverFoundTools, fed the rating asset that
            // FoundOneTool returns.
            EconomyOverview<ToolBalanceOverview>("Tools", panel.transform).gameObject.AddComponent<HideIfNeverFoundTools>().Set("ratable", FoundOneTool());
            EconomyFoodForecast(canvas, food);

            // Created now but only partly set: its save manager and day tracking are filled in
            // EconomyWiring once the run has loaded.
            var feeding = new GameObject("Food Resource Effect").AddComponent<FoodResourceEffect>();
            new GameObject("Parts Feedback").AddComponent<PartsWorldSpaceFeedback>().Set("feedbackPrefab", EconomyLabel("Parts Label"));
            new GameObject("Points Feedback").AddComponent<PointsWorldSpaceFeedback>().Set("feedbackPrefab", EconomyLabel("Points Label"));
            new GameObject("Starved Feedback").AddComponent<StarvedWorldSpaceFeedback>()
                .Set("feedbackPrefab", EngineLoop.NewPrefab("Starved Mark", typeof(SpriteRenderer)));

            // Handed to the balance transfer as balanceOrigin; it sits at height 24, under the
            // stockpile row at 27.
            var origin = RunPoint("Balance Origin", null, new Vector3(0f, 24f, 0f));
            // The stockpiles in the base, growing with the balances.
            for (var i = 0; i < 3; i++)
            {
                // Piles sit 3 apart on one row: i = 0, 1, 2 gives x = -3, 0 and 3.
                var pile = RunPoint(new[] { "Parts", "Food", "Tools" }[i] + " Stockpile", null, new Vector3(-3f + 3f * i, 27f, 0f)).gameObject;
                // Five child points per pile, 0.3 apart, so local x runs 0, 0.3, 0.6, 0.9 and 1.2.
                var objects = Enumerable.Range(0, 5).Select(n => RunPoint("Pile " + n, pile.transform, new Vector3(0.3f * n, 0f, 0f)).gameObject).ToArray();
                // The pile's name, the nested non-public CurrencyType value numbered i and the
                // maxAmount of 200, 50 or 10 all come from the same index, so the name array, the
                // amount array and the enum's order must change together.
                pile.AddComponent<BaseCurrencyRepresentation>()
                    .Set("currencyType", System.Enum.ToObject(typeof(BaseCurrencyRepresentation).GetNestedType("CurrencyType", System.Reflection.BindingFlags.NonPublic), i))
                    .Set("maxAmount", new[] { 200, 50, 10 }[i])
                    .Set("transitionDuration", 0.3f)
                    .Set("objects", objects);
            }
            // Deferred because EconomyWiring looks up the game manager and the balance transfer
            // component by type.
            RunOnLoaded(() => EconomyWiring(feeding, origin));
        }

        // What the economy reads from the run's part of the scene: the save, the balance transfer
        // and the survivor prefab, whose fed survivors show an apple over their heads.
        private static void EconomyWiring(FoodResourceEffect feeding, Transform origin)
        {
            var game = RAGameManager.FindInstance();
            var run = (RunPersistencyManager)Fields.Get(game, "runPersistency");
            // Reuses the first DayTrackingPersistency among the run's sub persisters; when there
            // is none, an empty array included, a new instance is made pointing at the same run
            // persistency.
            var dayTracking = ((ScriptableObject[])Fields.Get(run, "subPersisterProviders")).OfType<DayTrackingPersistency>().FirstOrDefault()
                ?? ScriptableObject.CreateInstance<DayTrackingPersistency>().Set("persistencyManager", run);
            feeding.Set("saveManager", Fields.Get(game, "saveGameManager"))
                .Set("dayTrackingPersistency", dayTracking);

            // The first transfer component found gets the sounds, the origin, one proxy prefab per
            // kind of transferred thing and a 2 second transition.
            Object.FindObjectOfType<GameBalanceTempToPermTransition>()
                .Set("partsSoundLoop", Sound("Parts Loop"))
                .Set("partsSoundEnd", Sound("Parts End"))
                .Set("foodTransferSound", Sound("Food Transfer"))
                .Set("itemSound", Sound("Item Transfer"))
                .Set("balanceOrigin", origin)
                .Set("proxyPartPrefab", EconomyProxy("Part"))
                .Set("proxyFoodPrefab", EconomyProxy("Food"))
                .Set("proxyToolPrefab", EconomyProxy("Tool"))
                .Set("proxyWeaponPrefab", EconomyProxy("Weapon"))
                .Set("proxyItemPrefab", EconomyProxy("Item"))
                .Set("proxyPowerPrefab", EconomyProxy("Power"))
                .Set("transitionDuration", 2f);

        }


        // Whether a tool was ever found in the run: the workshop's badge and the tools overview wait for it.
        public static FoundOneToolRatable FoundOneTool()
        {
            return ProjectAsset<FoundOneToolRatable>("Found One Tool", r => r.Set("nameKey", "rating/tool"));
        }

        /// <summary>
        /// Each overview is a 200 by 80 box whose zero-size Carried child holds the temporary
        /// amount text. The typed component is returned so callers can keep chaining, as the tools
        /// overview does.
        /// </summary>
        private static T EconomyOverview<T>(string name, Transform parent) where T : AbstractBalanceOverview
        {
            var overview = UI(name, parent, new Vector2(200f, 80f));
            var carried = UI("Carried", overview, Vector2.zero);
            return overview.gameObject.AddComponent<T>()
                .Set("amountField", Text("Amount", overview))
                .Set("temporaryAmountField", Text("Carried Amount", carried))
                .Set("temporaryAmountObject", carried.gameObject);
        }

        // The forecast of the next feeding, shown while the pointer is over the food overview.
        private static void EconomyFoodForecast(RectTransform canvas, FoodBalanceOverview food)
        {
            var tween = PanelTween(0.2f, 0.1f);
            var bubble = UI("Food Forecast Bubble", canvas, new Vector2(300f, 150f));
            bubble.gameObject.AddComponent<CanvasGroup>();
            bubble.gameObject.AddComponent<FoodForecastInfoBubble>()
                .Set("tweenSetting", tween)
                .Set("foodNeededField", Text("Food Needed", bubble))
                .Set("foodAvailableField", Text("Food Available", bubble))
                .Set("starvationWarning", UI("Starvation Warning", bubble, Vector2.zero).gameObject);

            // The forecast and its event trigger both sit on the food overview's own object, so
            // the pointer events come from hovering that overview.
            var forecast = food.gameObject.AddComponent<ShowFoodForecast>().Set("pivotPoint", UI("Forecast Pivot", food.transform, Vector2.zero));
            var trigger = food.gameObject.AddComponent<EventTrigger>();
            EconomyTrigger(trigger, EventTriggerType.PointerEnter, forecast.ShowBubble);
            EconomyTrigger(trigger, EventTriggerType.PointerExit, forecast.HideBubble);
        }

        /// <summary>
        /// Adds a new entry on every call, even for an event type already present; the listener
        /// drops the event data and runs the parameterless action.
        /// </summary>
        private static void EconomyTrigger(EventTrigger trigger, EventTriggerType type, UnityEngine.Events.UnityAction action)
        {
            var entry = new EventTrigger.Entry { eventID = type };
            entry.callback.AddListener(_ => action());
            trigger.triggers.Add(entry);
        }

        private static Transform EconomyProxy(string name)
        {
            return EngineLoop.NewPrefab(name + " Proxy", typeof(SpriteRenderer)).transform;
        }

        /// <summary>
        /// The Text child is parented with worldPositionStays false, so it keeps its local defaults
        /// under the label instead of being offset by the label's placement.
        /// </summary>
        private static GameObject EconomyLabel(string name)
        {
            var label = EngineLoop.NewPrefab(name, typeof(SpriteRenderer));
            var text = new GameObject("Text");
            text.transform.SetParent(label.transform, false);
            text.AddComponent<TMPro.TextMeshProUGUI>();
            return label;
        }
    }
}
