/*
 * Fills one highscore row with rich text. The rank is shown in rankingColor, and the user name is
 * cut to 18 characters. Ranks that have an entry in RankingNameColors get their name tinted with
 * it. The score field shows the score's formatted value.
 */
using TMPro;
using UnityEngine;
using UnityEngine.SocialPlatforms;

public class HighscoreUIEntry : AbstractSlidingRatingRepresentation
{
    [SerializeField]
    private TextMeshProUGUI titleTextField;
    [SerializeField]
    private TextMeshProUGUI scoreTextField;
    [SerializeField]
    private Color[] RankingNameColors;
    [SerializeField]
    private Color rankingColor;

    public void Setup(IScore score, string userName)
    {
        var rankingColorHtml = ColorUtility.ToHtmlStringRGB(rankingColor);
        var rankingSetup = $"<color=#{rankingColorHtml}>{score.rank}) </color>";
        var userNameSetup = userName.Substring(0, Mathf.Min(userName.Length, 18));
        // Rank 1 uses index 0, so with three colors ranks 1 to 3 are tinted and rank 4 is not.
        if (score.rank <= RankingNameColors.Length)
        {
            var rankingNameColor = ColorUtility.ToHtmlStringRGB(RankingNameColors[Mathf.Clamp(score.rank - 1, 0, RankingNameColors.Length - 1)]);
            userNameSetup = $"<color=#{rankingNameColor}>{userNameSetup}</color>";
        }
        titleTextField.text = rankingSetup + userNameSetup;
        scoreTextField.text = score.formattedValue;
    }
}
