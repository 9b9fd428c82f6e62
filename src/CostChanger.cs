/*
 * Sets a usable's effective token cost to newCost by adding the difference to TokenPriceReduction,
 * and undoes exactly that amount; the applied flag stops either step from being applied twice.
 */
using UnityEngine;

public class CostChanger : MonoBehaviour
{
    [SerializeField] private Usable usable;
    [SerializeField] private int newCost;
    private bool applied;

    public void ChangeCost()
    {
        if (!applied)
        {
            // For example, an original cost of 5 and a newCost of 3 add a reduction of 2; a
            // newCost above the original adds a negative reduction.
            usable.TokenPriceReduction += usable.OriginalRequiredAmountOfTokens - newCost;
            applied = true;
        }
    }

    public void RevertCost()
    {
        if (applied)
        {
            usable.TokenPriceReduction -= usable.OriginalRequiredAmountOfTokens - newCost;
            applied = false;
        }
    }
}
