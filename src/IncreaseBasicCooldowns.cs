/*
 * Run modifier that raises the token price of the first Usable found for each listed energy type
 * by a fraction of its original price, then subtracts the same amount on disable.
 */
using UnityEngine;
using System.Linq;

public class IncreaseBasicCooldowns : AbstractRunModifier
{
    [SerializeField]
    private EnergyType[] types;

    [SerializeField]
    private float increaseFactor;

    public override void ActivateModifier()
    {
        foreach(var type in types)
        {
            var usable = Object.FindObjectsOfType<Usable>().Where(t => t.TokenType as EnergyType == type).First();
            // A negative reduction raises the cost: original 10 with factor 0.3 lowers the
            // reduction by RoundToInt(3) = 3. First throws if no Usable has this type.
            usable.TokenPriceReduction += Mathf.RoundToInt(-usable.OriginalRequiredAmountOfTokens * increaseFactor);
        }

    }

    public override void DisableModifier()
    {
         foreach(var type in types)
        {
            var usable = Object.FindObjectsOfType<Usable>().Where(t => t.TokenType as EnergyType == type).First();
            usable.TokenPriceReduction -= Mathf.RoundToInt(-usable.OriginalRequiredAmountOfTokens * increaseFactor);
        }
    }
}
