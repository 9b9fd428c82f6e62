/*
 * Just before food is distributed, rolls a chance to add extra food and then shows a delayed world
 * popup with the food icon and the amount. It hooks the FoodResourceEffect event in OnEnable and
 * unhooks in OnDestroy.
 */
using DG.Tweening;
using UnityEngine;

public class FoodRecycler : MonoBehaviour
{
    [SerializeField]
    [Header("Settings")]
    private int chanceToRecycle;
    [SerializeField]
    private int foodAmount;
    public void IncreaseFoodPayout(int amount) {
        foodAmount += amount;
    }

    [Header("Feedback")]
    [SerializeField]
    private BaseItemDefinition itemRef;
    [SerializeField]
    private float feedbackShowTime;
    [SerializeField]
    private float feedbackDelay;

    RAGameManager gameManager;
    FoodResourceEffect foodResourceEffect;
    ItemFeedbackManager itemFeedbackManager;

    private void OnEnable()
    {
        gameManager = RAGameManager.FindInstance();
        foodResourceEffect = GameObjectSingleton<SingletonLookup>.Instance.InstanceOfType<FoodResourceEffect>();
        foodResourceEffect.OnBeforeFoodDistributed += OnBeforeFoodDistributed;
    }

    private void OnDestroy()
    {
        if(foodResourceEffect != null)
        {
            foodResourceEffect.OnBeforeFoodDistributed -= OnBeforeFoodDistributed;
        }
    }

    private void OnBeforeFoodDistributed()
    {
        // A chance of zero or less skips the roll entirely.
        if (chanceToRecycle <= 0)
        {
            return;
        }

        // Seeding with the run seed plus the wave number makes the roll repeatable: the same run
        // and wave always give the same result.
        var rng = new RandomNumberGeneration.Random(RunStateFactory.Instance.RandomGeneratorForRun.Seed + (uint)gameManager.WaveInfo.WaveNumber);
        var chance= rng.Next(0, 100);
        // The roll passes when it is at most chanceToRecycle, so with chanceToRecycle 30 a roll of
        // 30 recycles and a roll of 31 does not.
        if (chance > chanceToRecycle) return;

        GameBalance.Instance.FoodBalance.AddAmount(foodAmount);
        DOVirtual.DelayedCall(feedbackDelay, DisplayFeedback);
    }

    void DisplayFeedback()
    {
        itemFeedbackManager = GameObjectSingleton<SingletonLookup>.Instance.InstanceOfType<ItemFeedbackManager>();
        var pivotPoint = GameObjectSingleton<SingletonLookup>.Instance.InstanceOfType<FoodRecycledFeedbackPivot>().transform;
        var feedback = itemFeedbackManager.PlaceWorldFeedback(itemRef.Icon, feedbackShowTime, pivotPoint.position);
        feedback.SetTextFieldActive(true);
        // Formats foodAmount into the localized pattern.
        feedback.SetText(string.Format(Loca.Get("additional_number"), foodAmount));
    }
}
