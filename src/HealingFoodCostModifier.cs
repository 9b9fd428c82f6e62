/*
 * Turns a clicker-driven healer into one that costs food. Activate lowers the token price,
 * requires an apple and sets the heal multiplier. It also subscribes so each use spends one food
 * and each healed character shows an apple emote.
 */
using UnityEngine;

public class HealingFoodCostModifier : MonoBehaviour
{
    [SerializeField]
    private SurvivorHealerValidator validator;

    private SurvivorHealer healer;
    private ClickerUsable clickerUsable;
    private GameBalance gameBalance;

    private RAGameManager gameManager;

    public void Activate(float healAmountMultiplier)
    {
        gameBalance = GameBalance.Instance;
        clickerUsable = GetComponent<ClickerUsable>();
        // Adds rather than sets, so each call to Activate stacks another 500 and another pair of
        // subscriptions.
        clickerUsable.TokenPriceReduction += 500;
        validator.RequiresAnApple = true;
        clickerUsable.WasUsed += WasUsed;

        healer = GetComponentInParent<SurvivorHealer>();
        healer.HealMultiplier = healAmountMultiplier;
        healer.OnCharacterHealed += OnCharacterHealed;
    }

    private void WasUsed(Usable usable)
    {
        gameBalance.FoodBalance.AddAmount(-1);
    }

    private void OnCharacterHealed(CharacterBehaviour character)
    {
        if (character == null)
        {
            return;
        }

        var emoteController = character.GetComponentInChildren<EmoteController>();
        emoteController.TryToDisplayEmote(Emote.Apple, true, .4f);
    }

    private void OnDestroy()
    {
        if (clickerUsable != null)
        {
            clickerUsable.WasUsed -= WasUsed;
        }

        if (healer != null)
        {
            healer.OnCharacterHealed -= OnCharacterHealed;
        }
    }
}
