/*
 * A usable fired at a world position, either by polling WorldMouseClicker input in Update or by
 * calling ForceClick or ForceUseAtPosition directly. Awake takes the validator and modifier from
 * positionValidatorProvider unless a validator was already assigned, and it finds the currency
 * looter. A click passes a token check, a once-per-frame check, an optional position change and
 * validation. After that, ForceUseAtPosition invokes the inspector event and UsedAtPosition, then
 * the base-class use notifications.
 */
using System;
using UnityEngine;

/// <summary>
/// This script will control the general logic for a usable that is supposed to be valid to a certain depend on a passed or
/// own implemented checker/validator (Happens in Update) or which is directly triggered by the is done in the usable manager (FT Style) when accessing the invoked methods.
/// </summary>
public class ClickerUsable : Usable
{
    [SerializeField] private bool checkForLoot = true;
    [SerializeField] private Vector3UnityEvent eventOnMousePosition;

    [SerializeField] private bool forceReEvaluate;
    [SerializeField] private ClickerInputType inputType = ClickerInputType.None;
    private CurrencyLooter currencyLooter;
    private WorldMouseClicker mouseClicker;
    private IPositionModifier positionModifier;

    private IPositionValidator positionValidator;

    [SerializeField] private MonoBehaviour positionValidatorProvider;

    public ClickerInputType InputType => inputType;

    public IPositionValidator PositionValidator
    {
        get => positionValidator;
        set => positionValidator = value;
    }

    public bool UseValidator { get; set; } = true;

    protected override void Awake()
    {
        base.Awake();
        mouseClicker = GameObjectSingleton<SingletonLookup>.Instance.InstanceOfType<WorldMouseClicker>();
        // A validator assigned through the property before Awake is kept; in that case
        // positionModifier stays null.
        if (positionValidator == null)
        {
            positionValidator = positionValidatorProvider?.GetComponent<IPositionValidator>();
            positionModifier = positionValidatorProvider?.GetComponent<IPositionModifier>();
        }

        currencyLooter = FindObjectOfType<CurrencyLooter>();

        var specialPower = TokenType as SpecialPowerDefinition;
        // An empty display name is filled from the special power definition, if the token type is
        // one.
        if (usableMeta.name == string.Empty && specialPower != null)
        {
            usableMeta.name = specialPower.Name;
        }
    }

    public event Action<Vector3> UsedAtPosition;

    private void Update()
    {
        // None turns off polling only; ForceClick and ForceUseAtPosition still work.
        if (inputType == ClickerInputType.None)
        {
            return;
        }

        if (WasUsedThisFrame) return;

        if (mouseClicker == null) return;

        if (!mouseClicker.TryGetWorldPosition(out var worldPos, inputType)) return;

        // A click that lands on loot is left to the looter and does not use this usable.
        if (checkForLoot && currencyLooter != null && currencyLooter.LootAtPosition(worldPos) != null) return;

        ForceClick(worldPos);
    }

    public void ForceClick(Vector3 pos)
    {
        // Tokens are checked first, so NotEnoughEnergy fires even if the usable was already used
        // this frame.
        if (tokenType.AvailableTokens < RequiredAmountOfTokens)
        {
            NotEnoughEnergy();
            return;
        }

        if (WasUsedThisFrame)
        {
            return;
        }

        if (UseValidator && positionValidator != null)
        {
            if (positionModifier != null)
            {
                // The changed position is both validated and passed on to ForceUseAtPosition.
                pos = positionModifier.ModifyPositionBeforeValidCheck(pos);
            }
            var valid = positionValidator.ValidPosition(pos);
            if (!valid) return;
        }

        ForceUseAtPosition(pos);
    }

    public void ForceUseAtPosition(Vector3 position)
    {
        eventOnMousePosition.Invoke(position);
        UsedAtPosition?.Invoke(position);
        // Both position events fire before NotifyUse and NotifyFinishedUsing. Calling this method
        // directly skips the token and validator checks.
        NotifyUse();

        NotifyFinishedUsing();
        if (forceReEvaluate) TacticHelpers.ForceTargetReEvaluationOfCharacters();
    }
}
