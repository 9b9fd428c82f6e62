/*
 * Decides whether a heal may go at a position. When an apple is required, food must be available.
 * Unless position checks are off, a survivor in range or the forced target must also be below max
 * health.
 */
using System.Linq;
using UnityEngine;

public class SurvivorHealerValidator : MonoBehaviour, IPositionValidator
{
    [SerializeField]
    private bool requiresAnApple;

    [SerializeField]
    private bool requiresValidPosition = true;

    [SerializeField]
    private SurvivorHealer healer;
    /// <summary>
    /// Filled in Start, so checks that need food must come after Start.
    /// </summary>
    private GameBalance gameBalance;

    public bool RequiresAnApple { get => requiresAnApple; set => requiresAnApple = value; }
    public bool RequiresValidPosition { get => requiresValidPosition; set => requiresValidPosition = value; }

    /// <summary>
    /// Food is rounded first, so 0.4 counts as none and 0.6 as enough.
    /// </summary>
    private bool hasEnoughFood => Mathf.RoundToInt(gameBalance.FoodBalance.Amount) > 0;

    private void Start()
    {
        gameBalance = GameBalance.Instance;
    }

    private bool IsCharacterInjured(CharacterBehaviour character)
    {
        return character.Character.Stats.CurrentHealth < character.Character.Stats.MaxHealth;

    }
    
    public bool ValidPosition(Vector3 pos)
    {
        if (RequiresAnApple && !hasEnoughFood)
            return false;

        // && binds tighter than ||, so the last clause reads as one condition.
        return
            !requiresValidPosition  // doesnt require position anyways
            || healer.charactersInRange(pos).Any(c => IsCharacterInjured(c)) //any character is injured
            || healer.ForcedNextTarget != null && IsCharacterInjured(healer.ForcedNextTarget); //forced character is injured
    }
}
