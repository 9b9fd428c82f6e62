/*
 * Grants a guaranteed critical hit after every N-th finished attack of the parent character. Start
 * finds the character and its attack executer and counts AfterAttack events. At the threshold,
 * PrepareAttack is hooked to BeforeAttack; it adds a 100 critical-chance buff and hooks a handler
 * that removes the buff and both extra subscriptions once that attack ends. The buff is keyed by
 * this component, so the add and the remove refer to the same entry.
 */
using UnityEngine;

public class CritAfterAttacks : MonoBehaviour
{
    private AttackExecuter attackExecuter;

    private int currentAttacks;

    [SerializeField]
    private bool isActive;

    public bool IsActive
    {
        get { return isActive; }
        set { this.isActive = value; }
    }

    private CharacterBehaviour myChar;

    [SerializeField]
    private int neededNumberOfAttacks;

    public int NeededNumberOfAttacks
    {
        get { return neededNumberOfAttacks; }
        set { this.neededNumberOfAttacks = value; }
    }

    // Start is called before the first frame update
    void Start()
    {
        myChar =  GetComponentInParent<CharacterBehaviour>();
        attackExecuter = myChar.GetComponentInChildren<AttackExecuter>();
        attackExecuter.AfterAttack += OnSuccessfullAttack;
    }

    /// <summary>
    /// BeforeAttack is also unhooked because an armed crit may still be pending when this component
    /// is destroyed.
    /// </summary>
    private void OnDestroy()
    {
        if (attackExecuter != null)
        {
            attackExecuter.AfterAttack -= OnSuccessfullAttack;
            attackExecuter.BeforeAttack -= PrepareAttack;
        }
    }

    /// <summary>
    /// With neededNumberOfAttacks 3, the third call arms the next attack and resets the count to 0;
    /// a threshold of 0 or 1 arms after every attack.
    /// </summary>
    private void OnSuccessfullAttack(Damage damage)
    {
        currentAttacks++;
        if (currentAttacks < neededNumberOfAttacks)
            return;
        attackExecuter.BeforeAttack += PrepareAttack;
        currentAttacks = 0;
    }

    private void PrepareAttack()
    {
        myChar.BuffAccounting.AddBuff(this, Buff.CRITICAL_HIT_CHANCE, 100);
        attackExecuter.AfterAttack += RemoveBuffAfterAttack;
    }
    /// <summary>
    /// Unhooking both handlers limits the buff to the single armed attack; the counter must reach
    /// the threshold again to re-arm it.
    /// </summary>
    private void RemoveBuffAfterAttack(Damage damage)
    {
        myChar.BuffAccounting.RemoveBuff(this, Buff.CRITICAL_HIT_CHANCE);
        attackExecuter.BeforeAttack -= PrepareAttack;
        attackExecuter.AfterAttack -= RemoveBuffAfterAttack;
    }
}
