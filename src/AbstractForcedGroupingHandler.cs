/*
 * Steers one character toward a target and hands it to a subclass's loading step once it comes
 * within rangeToLoadIn. While Active, the target is always valid, but its priority stays zero
 * until the character is in range, when it jumps to float.MaxValue. HandleImpl does the arrival
 * work only once, guarded by ArrivedAtDestination. With AutoReturn it otherwise makes the
 * character run toward the target under a buff that QuitImpl removes.
 */
using PS.Games.RA.Game;
using System;
using UnityEngine;

public abstract class AbstractForcedGroupingHandler : AbstractTargetHandler<BaseCharacterTarget>
{
    public bool ArrivedAtDestination { get; set; } = false;
    public bool LoadedIntoDestination { get; set; } = false;
    public bool Active { get; set; } = false;

    protected virtual float rangeToLoadIn => 2.9f;

    public Action<CharacterBehaviour> OnArrivedAtDestination = null;

    public virtual bool AutoReturn => false;

    protected override bool IsValidTargetImpl(BaseCharacterTarget target)
    {
        return Active;
    }

    protected override float GetPriorityImpl(BaseCharacterTarget target)
    {
        if (!Active || !reachedTarget(target))
            return 0f;

        return float.MaxValue;
    }

    protected override void HandleImpl(BaseCharacterTarget target)
    {
        if (!CharacterResponsibleFor.IsVisible)
            return;

        // The flag makes loading and the arrival callback happen once; nothing in this class
        // resets it.
        if (ArrivedAtDestination)
            return;

        if (reachedTarget(target))
        {
            ArrivedAtDestination = true;
            LoadInCharacter(CharacterResponsibleFor, null);
            OnArrivedAtDestination?.Invoke(CharacterResponsibleFor);
        }
        else if (AutoReturn)
        {
            CharacterResponsibleFor.IsRunning = true;
            CharacterResponsibleFor.BuffAccounting.AddBuff(this, 1, 1.5f);
            CharacterResponsibleFor.MoveTowardsTarget(target);
        }
        return;
    }

    private bool reachedTarget(BaseCharacterTarget target)
    {
        // The comparison is strict: with the default 2.9, a distance of 2.5 counts as reached, but
        // exactly 2.9 does not.
        return distanceToTarget(target) < rangeToLoadIn;
    }

    protected abstract void LoadInCharacter(CharacterBehaviour character, Action characterLoadedInCallback);

    protected override void QuitImpl(BaseCharacterTarget target)
    {
        CharacterResponsibleFor.BuffAccounting.RemoveBuff(this, 1);
        if (AutoReturn)
            CharacterResponsibleFor.IsRunning = false;
    }
}
