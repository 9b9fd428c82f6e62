using System.Linq;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// A panel meant to display various non-interactable information about a character
/// </summary>
public class PopupCharacterDisplay : MonoBehaviour
{
    [SerializeField]
    GameObject CharacterInfoPanel;

    [SerializeField]
    TextMeshProUGUI nameField;

    [SerializeField]
    Image imageField;

    [Header("Class Ability")]
    [SerializeField]
    TextMeshProUGUI classNameField;

    [SerializeField]
    TextMeshProUGUI traitDescription;

    [SerializeField]
    Image expBar;

    [Header("Upgrade")]
    [SerializeField]
    GameObject UpgradeButton;

    [SerializeField]
    TextMeshProUGUI UpgradeCost;

    [SerializeField]
    GameObject upgradeWithFoodIcon, upgradeWithPartsIcon;

    [Header("Leader")]
    [SerializeField]
    GameObject leaderBadge;

    [SerializeField]
    Transform leaderBuffContainer;

    /// <summary>
    /// Hex color for text titles. Always white.
    /// </summary>
    const string buffTitleColor = "#FFFFFF";

    /// <summary>
    /// Copied from old leader UI.
    /// </summary>
    [SerializeField]
    TextMeshProUGUI leaderBuffPrefab;

    GUIStateManager guiStateManager;
    SurvivorUpgrader upgrader;

    void Start()
    {
        guiStateManager = GameObjectSingleton<GUIStateManager>.Instance;
        upgrader = GameObjectSingleton<SingletonLookup>.Instance.InstanceOfType<SurvivorUpgrader>();
    }

    CharacterPortrait cachedCharacter;

    /// <summary>
    /// Apply a character to the display.
    /// </summary>
    public void ApplyCharacter(CharacterPortrait character)
    {
        // Cached so Refresh can rebuild the display for the same portrait.
        cachedCharacter = character;

        // By default, do not show the upgrade button
        UpgradeButton.SetActive(false);
        leaderBadge.SetActive(false);
        leaderBuffContainer.gameObject.SetActive(false);

        // Display panel?
        bool isDisplaying = character != null;
        CharacterInfoPanel.SetActive(isDisplaying);
        if (isDisplaying == false)
        {
            return;
        }

        // The panel stays visible but keeps the previous character's text when the portrait has no
        // character.
        if (character.CharacterReference == null)
        {
            return;
        }
        
        // Get the actual character information
        var characterInformation = character.CharacterReference.Character.Representation;
        var stats = cachedCharacter.CharacterReference.Character.Stats;

        nameField.text = characterInformation.Fullname.ToUpper();
        imageField.sprite = characterInformation.Skin.CharacterSkin;
        imageField.SetNativeSize();

        // Apply the current behaviours
        expBar.fillAmount = Mathf.Clamp01(stats.Experience / (float)stats.RequiredExperienceForNextLevel);

        var skill = character.CharacterReference.GetComponentInChildren<CharacterRank>().CurrentCharacterSkill;
        // Levels are stored zero-based and shown one-based.
        classNameField.text = string.Format(Loca.Get("level_x"), character.CharacterReference.Character.Stats.Level + 1).ToUpper() + " " + (skill != null ? Loca.Get(skill.SkillName).ToUpper() : Loca.Get("survivor_skills/no_skill").ToUpper());
        traitDescription.text = skill != null ? skill.GetDynamicDescription(character.CharacterReference.Character.Stats.Level).ToUpper() + skill.AddCalculation() : "No trait";

        // Can the survivor be upgraded?
        if (guiStateManager.CurrentState == GUIState.Base)
        {
            // Upgrades are offered only in the base screen.
            if (CharacterRank.CanCharacterBeUpgraded(character.CharacterReference))
            {
                UpgradeButton.SetActive(true);

                var cost = upgrader.GetUpgradeCostForCharacter(character.CharacterReference.Character);
            
                // Figure out whether this is part based
                var isOnlyPart = cost.Parts > 0.5f;
                if(isOnlyPart)
                {
                    UpgradeCost.text = cost.Parts.ToString();
                }
                else
                {
                    UpgradeCost.text = cost.Food.ToString();
                }

                upgradeWithPartsIcon.SetActive(isOnlyPart);
                upgradeWithFoodIcon.SetActive(!isOnlyPart);
            }
        }
        
        
        leaderBadge.SetActive(cachedCharacter.isLeader);
        leaderBuffContainer.gameObject.SetActive(cachedCharacter.isLeader);

        // Destroy children
        foreach (Transform child in leaderBuffContainer)
        {
            // Old buff lines are removed before new ones are added, so lines do not pile up across
            // refreshes; Destroy is deferred to end of frame.
            Destroy(child.gameObject);
        }

        if (cachedCharacter.isLeader)
        {
            // Get all the active buffs, excluding weapon upgrade buff (which does not really make sense in the new leader system)
            var allActiveBuffs = GameObjectSingleton<SingletonLookup>.Instance.InstanceOfType<LeaderManager>()
                .CurrentActivatedBuffs.Where(t => t is LeaderStartWeaponUpgrade == false).ToArray();

            // With no listed buffs the container is hidden, even though the leader badge still
            // shows.
            if (allActiveBuffs.Length == 0)
            {
                leaderBuffContainer.gameObject.SetActive(false);
            }

            foreach (var buffInformation in allActiveBuffs)
            {
                var instance = Instantiate(leaderBuffPrefab, leaderBuffContainer);
                var title = string.Format("<color={0}>{1}:</color>", buffTitleColor, buffInformation.Name);
                instance.text = string.Format("{0} {1}", title, buffInformation.Description);
            }
        }
    }

    /// <summary>
    /// If needed, force a refresh on the last character.
    /// </summary>
    public void Refresh()
    {
        if (cachedCharacter != null)
        {
            ApplyCharacter(cachedCharacter);
        }
    }
}
