/*
 * Sets a prestigeState bool on a parent animator to true while the parts balance reaches the
 * current prestige cost. It rechecks whenever the parts balance or the prestige level changes.
 */
using UnityEngine;

public class YearCounterState : MonoBehaviour
{
    Animator animator;
    private readonly int shakeAnimId = Animator.StringToHash("prestigeState");
    PrestigeManager prestigeManager;
    GameBalance gameBalance;
    private void OnEnable()
    {
        // Taken here, as the run's saved balance may be restored before this Start runs.
        animator = GetComponentInParent<Animator>();
        prestigeManager = FindObjectOfType<PrestigeManager>();
        prestigeManager.PrestigeLevelChanged += PrestigeChanged;
        gameBalance = GameBalance.Instance;
        // Both subscriptions are made on each enable and removed in OnDisable, so re-enabling does
        // not add duplicates.
        gameBalance.PartsBalance.BalanceChanged += BalanceChanged;
    }

    private void OnDisable()
    {
        if (prestigeManager != null)
        {
            prestigeManager.PrestigeLevelChanged -= PrestigeChanged;
        }
        if (gameBalance != null)
        {
            gameBalance.PartsBalance.BalanceChanged -= BalanceChanged;
        }
    }

    // Start is called before the first frame update
    void Start()
    {
        // Sets the initial state from the current amount, since the events only fire on a change.
        // With a cost of 500 and exactly 500 parts, the bool becomes true.
        BalanceChanged(gameBalance.PartsBalance.Amount);
    }

    private void BalanceChanged(float balance)
    {
        var currentPrestigeCost = prestigeManager.Cost.Parts;
        if (balance >= currentPrestigeCost)
        {
            animator.SetBool(shakeAnimId, true);
        }
        else
        {
            animator.SetBool(shakeAnimId, false);
        }
    }

    /// <summary>
    /// Uses the same comparison as BalanceChanged but reads the live amount, since here it is the
    /// cost that changed.
    /// </summary>
    private void PrestigeChanged(int level)
    {
        var currentPrestigeCost = prestigeManager.Cost.Parts;
        if (gameBalance.PartsBalance.Amount >= currentPrestigeCost)
        {
            animator.SetBool(shakeAnimId, true);
        }
        else
        {
            animator.SetBool(shakeAnimId, false);
        }
    }
}
