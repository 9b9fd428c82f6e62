using TMPro;
using UnityEngine;

/// <summary>
/// Top-bar display of one currency: the banked amount, and the amount carried on the map beside it
/// while there is any. Subclasses name the currency and the balance events to follow.
/// </summary>
public abstract class AbstractBalanceOverview : MonoBehaviour
{
    [SerializeField] private TextMeshProUGUI amountField;
    [SerializeField] private TextMeshProUGUI temporaryAmountField;
    [SerializeField] private GameObject temporaryAmountObject;

    protected GameBalance gameBalance;

    protected abstract long currency { get; }

    protected abstract long tempCurrency { get; }

    /// <summary>
    /// Whether the carried amount shows beside the banked one.
    /// </summary>
    public static bool ShowTempParts { get; set; } = true;

    public long DisplayedAmount { get; private set; }

    public long DisplayedTemporaryAmount { get; private set; }

    protected abstract void SubscribeToBalance();

    protected abstract void UnsubscribeToBalance();

    protected virtual void OnEnable()
    {
        gameBalance = GameBalance.Instance;
        SubscribeToBalance();
        Refresh();
    }

    protected virtual void OnDisable()
    {
        if (gameBalance != null)
        {
            UnsubscribeToBalance();
        }
    }

    protected void balanceChanged(float balance)
    {
        Refresh();
    }

    protected void balanceChanged(GameBalance.GameEconomyAmount temporaryBalance)
    {
        Refresh();
    }

    public void Refresh()
    {
        DisplayedAmount = currency;
        DisplayedTemporaryAmount = tempCurrency;

        if (amountField != null)
        {
            amountField.text = NumberToString.Format(DisplayedAmount);
        }

        if (temporaryAmountField != null)
        {
            temporaryAmountField.text = "+" + NumberToString.Format(DisplayedTemporaryAmount);
        }

        if (temporaryAmountObject != null)
        {
            temporaryAmountObject.SetActive(ShowTempParts && DisplayedTemporaryAmount > 0);
        }
    }
}
