using System.Linq;
using TMPro;
using UnityEngine;

/// <summary>
/// Bubble at the base that forecasts the next feeding: the food the squad needs, the food in
/// store, and a warning when survivors would starve.
/// </summary>
public class FoodForecastInfoBubble : AbstractInfoBubble
{
    [SerializeField] private TextMeshProUGUI foodNeededField;
    [SerializeField] private TextMeshProUGUI foodAvailableField;
    [SerializeField] private GameObject starvationWarning;

    private FoodResourceEffect foodResourceEffect;

    public long FoodNeeded { get; private set; }

    public long FoodAvailable { get; private set; }

    public bool SurvivorsWouldStarve { get; private set; }

    protected override void Start()
    {
        base.Start();
        foodResourceEffect = GameObjectSingleton<SingletonLookup>.Instance.InstanceOfType<FoodResourceEffect>();
        if (foodResourceEffect != null)
        {
            foodResourceEffect.OnFoodCalculated += OnFoodCalculated;
        }
    }

    private void OnDestroy()
    {
        if (foodResourceEffect != null)
        {
            foodResourceEffect.OnFoodCalculated -= OnFoodCalculated;
        }
    }

    private void OnFoodCalculated(bool survivorsScheduledToStarve)
    {
        if (IsExpanded)
        {
            ApplyCachedInformation();
        }
    }

    /// <summary>
    /// Opens the bubble again where it was, with fresh numbers.
    /// </summary>
    public void RefreshBubble()
    {
        TryToExpand();
    }

    public override void ApplyCachedInformation()
    {
        // Same rule as the feeding itself: survivors with the salt crystal buff eat nothing.
        int eaters = GameObjectSingleton<SurvivorManager>.Instance.AliveSurvivorsInTeam
            .Count(t => t.BuffAccounting.ReadBuffSum((int)BuffType.SaltCrystal) == 0);
        long foodPerCharacter = foodResourceEffect != null ? foodResourceEffect.FoodPerCharacter.Food : 1;

        FoodNeeded = eaters * foodPerCharacter;
        FoodAvailable = (long)GameBalance.Instance.FoodBalance.Amount;
        SurvivorsWouldStarve = FoodAvailable < FoodNeeded || (foodResourceEffect != null && foodResourceEffect.SurvivorsScheduledToStarve);

        if (foodNeededField != null)
        {
            foodNeededField.text = NumberToString.Format(FoodNeeded);
        }

        if (foodAvailableField != null)
        {
            foodAvailableField.text = NumberToString.Format(FoodAvailable);
        }

        if (starvationWarning != null)
        {
            starvationWarning.SetActive(SurvivorsWouldStarve);
        }
    }
}
