/*
 * Builds the copycat item's tooltip, appending the name and description of the item the copycat
 * has chosen, in a configured color. It falls back to the localized standard text in three cases:
 * no CopycatItemLogic in the scene, the logic not asking to show the copy, or an upgrade variant
 * whose copycat item is not upgraded.
 */
using UnityEngine;

[CreateAssetMenu(menuName = "Equipment/Description Provider/Copycat")]
public class CopycatDescriptionProvider : AbstractDescriptionProvider
{
    private CopycatItemLogic _itemLogic;
    [SerializeField] private string standardDescription;
    [SerializeField] private string copiedDescriptionWrapper;
    [SerializeField] private Color copiedDescriptionColor;
    [SerializeField] private bool isForUpgrade;

    private CopycatItemLogic ItemLogic
    {
        get
        {
            if (_itemLogic == null)
            {
                _itemLogic = FindObjectOfType<CopycatItemLogic>();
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

            if (!logic.ShouldDisplayCopiedItem)
            {
                return Loca.Get(standardDescription);
            }

            if (isForUpgrade && !logic.CopyCatItem.IsUpgraded)
            {
                return Loca.Get(standardDescription);
            }

            var description = "";
            if (standardDescription != string.Empty)
            {
                description += Loca.Get(standardDescription) + " ";
            }

            // ChosenItem may be null; CopiedItemDescription then shows the localized no-item text
            // in parentheses.
            description += CopiedItemDescription(logic.ChosenItem);
            return description;
        }
    }

    private string CopiedItemDescription(BaseItemDefinition baseItem)
    {
        string itemDescriptionString = "";

        if (baseItem == null)
        {
            itemDescriptionString = "(" + Loca.Get("interface/no_base_item") + ")";
        }
        else
        {
            // The upgrade variant shows the chosen item's upgrade description rather than its base
            // description.
            var itemDescription = "(" + baseItem.Name + ") " + (isForUpgrade ? baseItem.Upgrade.Description : baseItem.Description);
            itemDescriptionString = string.Format(Loca.Get(copiedDescriptionWrapper), itemDescription);
        }

        string addColorString = ColorUtility.ToHtmlStringRGB(copiedDescriptionColor);
        // The result is wrapped in a rich-text color tag built from the RGB hex of
        // copiedDescriptionColor, without alpha.
        return $"<color=#{addColorString}>{itemDescriptionString}</color>";
    }
}
