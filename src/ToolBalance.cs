/*
 * Keeps a running tool total as a float. AddAmount applies signed changes, does nothing for zero,
 * and each change raises BalanceChanged with the new total.
 */
using System;

public class ToolBalance : IBalance
{
    private float _amount;
    public float Amount
    {
        get => _amount;
        protected set
        {
            _amount = value;
            fireBalanceChanged();
        }
    }

    public event Action<float> BalanceChanged;

    public void AddAmount(float amount)
    {
        if (amount == 0)
            return;

        Amount += amount;
    }

    private void fireBalanceChanged()
    {
        BalanceChanged?.Invoke(Amount);
    }
}
