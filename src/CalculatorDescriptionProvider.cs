/*
 * Builds the tooltip text for the calculator item, adding a live percentage worked out by the
 * first CalculatorItemLogic found in the scene. With no logic present, only the localized standard
 * text is returned. isForUpgrade picks the attack-speed/precision buff instead of the damage buff.
 */
using UnityEngine;

public class CalculatorDescriptionProvider : AbstractDescriptionProvider
{
    private CalculatorItemLogic _itemLogic;
    [SerializeField] private string standardDescription;
    [SerializeField] private string statsDescriptionWrapper;
    [SerializeField] private bool isForUpgrade;

    /// <summary>
    /// Finds the logic lazily and caches it; Unity's null check makes a destroyed instance be
    /// looked up again.
    /// </summary>
    private CalculatorItemLogic ItemLogic
    {
        get
        {
            if (_itemLogic == null)
            {
                _itemLogic = FindObjectOfType<CalculatorItemLogic>();
            }

            return _itemLogic;
        }
    }

    public override string Description
    {
        get
        {
            var logic = ItemLogic;
            if (logic == null)
            {
                return Loca.Get(standardDescription);
            }

            float calculatedBuff = isForUpgrade ? logic.CalculateApsAndPrecisionBuff() : logic.CalculatedDamageBuff();
            string description = "";

            if (standardDescription != string.Empty)
            {
                description += Loca.Get(standardDescription) + " ";
            }

            // The wrapper's localized text takes the buff as a percentage with one decimal: a buff
            // of 0.1 becomes "10.0".
            description += string.Format(Loca.Get(statsDescriptionWrapper), (calculatedBuff * 100).ToString("F1"));
            return description;
        }
    }
}
