/*
 * Builds the dice item's tooltip, appending the special power the dice logic has chosen in a
 * configured color. It follows the same fallbacks as the copycat provider. Those are no
 * DicePowerLogic in the scene, nothing to show, or an upgrade variant whose dice definition is not
 * upgraded.
 */
using UnityEngine;

[CreateAssetMenu(menuName = "Equipment/Description Provider/Dice")]
public class DiceDescriptionProvider : AbstractDescriptionProvider
{
    private DicePowerLogic _diceLogic;
    [SerializeField] private string standardDescription;
    [SerializeField] private string copiedDescriptionWrapper;
    [SerializeField] private Color copiedDescriptionColor;
    [SerializeField] private bool isForUpgrade;

    private DicePowerLogic DiceLogic
    {
        get
        {
            if (_diceLogic == null)
            {
                _diceLogic = FindObjectOfType<DicePowerLogic>();
            }

            return _diceLogic;
        }
    }

    public override string Description
    {
        get
        {
            var logic = DiceLogic;
            if (logic == null)
            {
                return Loca.Get(standardDescription);
            }

            if (!logic.ShouldDisplayCopiedItem)
            {
                return Loca.Get(standardDescription);
            }

            if (isForUpgrade && !logic.DicePowerDefinition.IsUpgraded)
            {
                return Loca.Get(standardDescription);
            }

            var description = "";
            if (standardDescription != string.Empty)
            {
                description += Loca.Get(standardDescription) + " ";
            }

            description += CopiedItemDescription(logic.ChosenPower);
            return description;
        }
    }

    private string CopiedItemDescription(SpecialPowerDefinition power)
    {
        string itemDescriptionString = "";

        if (power == null)
        {
            itemDescriptionString = "(" + Loca.Get("interface/no_special_power") + ")";
        }
        else
        {
            // The null-conditional means a power without an upgrade adds nothing after its name in
            // the upgrade variant.
            var powerDescription = "(" + power.Name + ") " + (isForUpgrade ? power.Upgrade?.Description : power.Description);
            itemDescriptionString = string.Format(Loca.Get(copiedDescriptionWrapper), powerDescription);
        }

        string addColorString = ColorUtility.ToHtmlStringRGB(copiedDescriptionColor);
        // The color tag uses the RGB hex of copiedDescriptionColor only.
        return $"<color=#{addColorString}>{itemDescriptionString}</color>";
    }
}
