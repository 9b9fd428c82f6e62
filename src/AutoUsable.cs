/*
 * A usable that fires as soon as it is selected, without a target. It checks tokens, invokes its
 * activation event at a zero position, and reports finishing either at once or after
 * timeForCompletion.
 */
using DG.Tweening;
using TMPro;
using UnityEngine;
using UnityEngine.Serialization;

public class AutoUsable : Usable
{
    [SerializeField] [FormerlySerializedAs("eventOnMousePosition")] protected Vector3UnityEvent eventOnActivate;
    
    [SerializeField] private float timeForCompletion = 0;
    [SerializeField] protected bool forceReEvaluate;

    private TickingUsableTicker usableTicker;

    protected override void Awake()
    {
        base.Awake();
        var powerDef = TokenType as SpecialPowerDefinition;
        // Falls back to the special power's name only when no name was set and the token type is a
        // SpecialPowerDefinition.
        if (usableMeta.name == string.Empty && powerDef != null)
        {
            usableMeta.name = powerDef.Name;
        }
    }

    public override void Selected()
    {
        ForceUseAtPosition(new Vector3());
    }

    /// <summary>
    /// Returns with no effect if it was already used this frame or has no token type; too few
    /// tokens calls NotEnoughEnergy instead.
    /// </summary>
    private void ForceUseAtPosition(Vector3 position)
    {
        if (WasUsedThisFrame)
        {
            return;
        }

        if (tokenType == null)
        {
            return;
        }

        if (tokenType.AvailableTokens < RequiredAmountOfTokens)
        {
            NotEnoughEnergy();
            return;
        }
        
        eventOnActivate.Invoke(position);
        NotifyUse();
        
        if (timeForCompletion <= 0)
        {
            NotifyFinishedUsing();
        }
        else
        {
            // The true argument makes the delay ignore time scale, so finishing still happens
            // while the game is paused or slowed.
            DOVirtual.DelayedCall(timeForCompletion, () => {
                NotifyFinishedUsing();
            }, true);
        }

        if (forceReEvaluate)
        {
            TacticHelpers.ForceTargetReEvaluationOfCharacters();
        }
    }
}
