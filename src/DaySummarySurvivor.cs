/*
 * Shows one survivor's state on a given day: portrait, a background colored by health, the level
 * badge and the over-level count. Overlays mark characters who died or were found on that day. The
 * overlays are only switched on, never off, so each call expects a fresh instance.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;

public class DaySummarySurvivor : MonoBehaviour
{
    [SerializeField]
    private Image characterField;
    [SerializeField]
    [Header("Health")]
    private Color deadColor;

    [SerializeField]
    private Image characterBackground;
    [SerializeField]
    private HealthThresholdGroup healthThresholdGroup;

    [SerializeField]
    [Header("Character Badges")]
    private Image characterLevelBadge;
    [SerializeField]
    private TextMeshProUGUI levelField;
    [SerializeField]
    private TextMeshProUGUI overLevelField;
    [SerializeField]
    private CharacterBadgesList badgesList;

    [SerializeField]
    [Header("Overlays")]
    private GameObject deadOverlay;
    [SerializeField]
    private GameObject newOverlay;

    /// <summary>
    /// day is zero-based while DayFound and DayDied are one-based, hence the day + 1 comparisons.
    /// For day 4, the character must have died or been found on day 5.
    /// </summary>
    public void ApplyCharacter(Character character, int day)
    {
        characterLevelBadge.gameObject.SetActive(false);

        characterField.sprite = character.Representation.Skin.CharacterSkin;
        characterField.SetNativeSize();

        // The health color is set first; the dead color below replaces it for characters who died
        // that day.
        characterBackground.color = healthThresholdGroup.GetColor(character.Stats.RemainingHealthPercentage);

        if (character.Stats.DayDied != -1 && character.Stats.DayDied == day+1)
        {
            deadOverlay.SetActive(true);
            characterBackground.color = deadColor;
        }

        if(character.Stats.DayFound == day + 1)
        {
            newOverlay.SetActive(true);
            var color = characterField.color;
            // Newly found characters get their portrait alpha halved, for example 1 becomes 0.5.
            color.a /= 2;
            characterField.color = color;
        }

        // The badge is hidden while GetAndSetImage fills it, then shown again.
        badgesList.GetAndSetImage(character.Stats.Level, characterLevelBadge, levelField);
        characterLevelBadge.gameObject.SetActive(true);

        // The over-level text is always written, but shown only when OverLevel is above zero.
        overLevelField.gameObject.SetActive(character.Stats.OverLevel > 0);
        overLevelField.text = $"+{character.Stats.OverLevel}";
    }

    /// <summary>
    /// Recolors only the background from a new health percentage, leaving the other fields as they
    /// are.
    /// </summary>
    public void ApplyHealth(float healthPercent)
    {
        characterBackground.color = healthThresholdGroup.GetColor(healthPercent);
    }
}
