/*
 * Shows a rating line made of a title with a coloured count or percentage suffix and a score. The
 * score ticks up from 0 with scrambled numerals over tickingDuration seconds.
 */
using DG.Tweening;
using TMPro;
using UnityEngine;

/// <summary>
/// A small helper class that can display rating texts with rolling animations.
/// </summary>
public class RatingText : AbstractSlidingRatingRepresentation
{
    [SerializeField]
    TextMeshProUGUI titleTextField;
    
    [SerializeField]
    TextMeshProUGUI scoreTextField;

    [SerializeField]
    Color multipleColor;

    [SerializeField]
    float tickingDuration = 3;

    public void SetRatable(IRunRatingPoints r)
    {
        var colorString = ColorUtility.ToHtmlStringRGB(multipleColor);
        // A count of 0 omits the suffix; count 3 appends " x3" in multipleColor.
        var textAddition = r.Count == 0 ? string.Empty : string.Format("<color=#{0}> x{1}</color>", colorString, r.Count);
        titleTextField.text = r.Name.ToUpper() + textAddition;

        SetScore(r.Value);
    }

    public void SetMultiplier(IRunRatingMultiplier r, int absValue)
    {
        var colorString = ColorUtility.ToHtmlStringRGB(multipleColor);
        // The multiplier is shown as a truncated whole percent, so 0.255 becomes 25%.
        var textAddition = string.Format("<color=#{0}> {1}%</color>", colorString, (int)(r.BonusMultiplier * 100));
        titleTextField.text = r.Name.ToUpper() + textAddition;

        SetScore(absValue);
    }

    public void SetScore(float score)
    {
        // Reset to 0 so that each call animates from zero to the new value.
        scoreTextField.text = "0";
        scoreTextField.DOText(NumberToString.Format(score), tickingDuration, scrambleMode: ScrambleMode.Numerals);
    }
}
