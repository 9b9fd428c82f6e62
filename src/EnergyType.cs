/*
 * A ScriptableObject pool of tokens with a cap, shared by every component that references the same
 * asset. Every change goes through the AvailableTokens setter, which raises
 * AvailableTokensChanged; UseTokens also raises TokensWereUsed. The count itself is not
 * serialized.
 */
using System;
using UnityEngine;

[CreateAssetMenu(menuName = "Energy/Type")]
public class EnergyType : ScriptableObject, IUsageToken
{
    private int _availableTokens;
    [SerializeField] private Color energyColor;
    [SerializeField] private int _maxAmount;
    [SerializeField] private string energyName;
    [SerializeField] private bool startFull = false;
    public int StartAmount { get; set; }

    public int MaxAmount
    {
        get { return _maxAmount; }
        set { _maxAmount = value; }
    }

    public Color EnergyColor => energyColor;

    public string EnergyName => energyName;

    public event Action<IUsageToken, int> AvailableTokensChanged;
    public event Action TokensWereUsed;

    public int AvailableTokens
    {
        get { return _availableTokens; }
        set
        {
            // Handlers receive the old value and read AvailableTokens for the new one.
            var old = _availableTokens;
            _availableTokens = value;
            AvailableTokensChanged?.Invoke(this, old);
        }
    }

    public void AddTokens(int num)
    {
        // Only the upper bound is applied; adding past MaxAmount stops at MaxAmount.
        AvailableTokens = Math.Min(AvailableTokens + num, MaxAmount);
    }

    public bool UseTokens(int num)
    {
        // All or nothing: too few tokens returns false and changes nothing.
        if (AvailableTokens < num)
        {
            return false;
        }

        AvailableTokens -= num;
        TokensWereUsed?.Invoke();
        return true;
    }

    public void ClearEnergy()
    {
        if(startFull)
        {
            AvailableTokens = MaxAmount;
        }
        else
        {
            AvailableTokens = 0;
        }
    }
}
