/*
 * Generic base for components that handle one kind of character target. The public ITargetHandler
 * methods cast the incoming ICharacterTarget to T and forward it to the *Impl hooks that
 * subclasses implement. OnEnable fills CharacterResponsibleFor from the CharacterBehaviour on the
 * same GameObject before doOnEnable runs, so the distance helpers work only once the component is
 * enabled.
 */
using System;
using UnityEngine;

public abstract class AbstractTargetHandler<T> : MonoBehaviour, ITargetHandler where T : ICharacterTarget
{
    public CharacterBehaviour CharacterResponsibleFor { get; private set;}
    private Type TypeResponsibleFor
    {
        get { return typeof(T); }
    }

    public bool IsResponsibleFor(ICharacterTarget target)
    {
        return TypeResponsibleFor.IsInstanceOfType(target);
    }

    public float GetPriority(ICharacterTarget target)
    {
        // Returns 0 for a null target, and also for a destroyed Unity object, whose overridden
        // Equals(null) reports true even though the reference is not null.
        if (target == null || target.Equals(null)) return 0;
        return GetPriorityImpl(CastedTarget(target));
    }

    public void Handle(ICharacterTarget target)
    {
        HandleImpl(CastedTarget(target));
    }

    public bool IsValidTarget(ICharacterTarget target)
    {
        return IsValidTargetImpl(CastedTarget(target));
    }

    public void Quit(ICharacterTarget target)
    {
        QuitImpl(CastedTarget(target));
    }

    protected virtual void QuitImpl(T target)
    {
    }

    protected T CastedTarget(ICharacterTarget target)
    {
        // This is a hard cast: it throws if target is not a T, so IsResponsibleFor has to pass
        // before any of the forwarding methods is called.
        return (T) target;
    }
    

    protected abstract bool IsValidTargetImpl(T target);
    protected abstract float GetPriorityImpl(T target);
    private void OnEnable()
    {
        CharacterResponsibleFor = GetComponent<CharacterBehaviour>();
        doOnEnable();
    }

    protected virtual void doOnEnable()
    {
    }

    protected abstract void HandleImpl(T target);

    protected float distanceToTarget(ICharacterTarget target)
    {
        return distanceToTarget(target.Position);
    }

    protected float distanceToTarget(Vector2 target)
    {
        // The Vector2 is widened to a Vector3 with z = 0, so any z on the character's position
        // adds to the distance.
        return Vector3.Distance(target, CharacterResponsibleFor.Position);
    }

    protected float nearnessScore(ICharacterTarget target)
    {
        // Grows as the target gets closer. At distance 5 this is (1/5*10)^1.05 = 2^1.05 ≈ 2.07,
        // and at distance 0 the division gives infinity.
        return Mathf.Pow(1f / distanceToTarget(target) * 10, 1.05f);
    }
}
