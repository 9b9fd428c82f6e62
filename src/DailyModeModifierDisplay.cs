/*
 * Daily modifier row that extends DailyModeIcon. Apply first lets the base store the entry and
 * icon, then writes the entry's name. For entries that are daily modifiers, it picks the text
 * colour, background colour and icon sprite from one of three inspector-set styles by modifier
 * type.
 */
using UnityEngine;
using UnityEngine.UI;

public class DailyModeModifierDisplay : DailyModeIcon
{
    [SerializeField]
    private TMPro.TextMeshProUGUI textField;

    [SerializeField]
    private Image iconField;

    [SerializeField]
    private Image backgroundField;

    [SerializeField]
    private Color goodTextColor;

    [SerializeField]
    private Color goodBgColor;

    [SerializeField]
    private Sprite goodSprite;

    [SerializeField]
    private Color neutralTextColor;

    [SerializeField]
    private Color neutralBgColor;

    [SerializeField]
    private Sprite neutralSprite;

    [SerializeField]
    private Color badTextColor;

    [SerializeField]
    private Color badBgColor;

    [SerializeField]
    private Sprite badSprite;

    public override void Apply(IEncyclopediaEntry entry)
    {
        // The base call comes first because it sets Entry, which the name line reads.
        base.Apply(entry);

        if (textField != null)
        {
            textField.text = Entry.Name;
        }

        // Entries that are not modifiers keep only their name and base icon.
        if (!(entry is IDailyModifier modifier))
        {
            return;
        }

        // A type other than the three listed leaves the colours and sprite unchanged.
        switch (modifier.ModType)
        {
            case DailyModType.Positive:
                textField.color = goodTextColor;
                backgroundField.color = goodBgColor;
                iconField.sprite = goodSprite;
                break;
            case DailyModType.Neutral:
                textField.color = neutralTextColor;
                backgroundField.color = neutralBgColor;
                iconField.sprite = neutralSprite;
                break;
            case DailyModType.Negative:
                textField.color = badTextColor;
                backgroundField.color = badBgColor;
                iconField.sprite = badSprite;
                break;
        }
    }
}
