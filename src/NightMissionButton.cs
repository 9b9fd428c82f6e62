/*
 * Fills a mission button with the mission's icon, name, modifier icons and star rating. When
 * selection is enabled, it wires the button's toggle into the parent ToggleGroup. Turning the
 * toggle on tells the NightMissionSender to select this mission.
 */
using UnityEngine;
using UnityEngine.UI;

public class NightMissionButton : MonoBehaviour
{
    [SerializeField] private Color disabledStarColor;
    [SerializeField] private Color enabledStarColor;
    [SerializeField] private Image icon;
    [SerializeField] private Image[] modifierIconFields;
    private NightMission myMission;
    [SerializeField] private Text nameText;
    private NightMissionSender sender;
    [SerializeField] private Image[] starIconFields;

    private void Start()
    {
        sender = FindObjectOfType<NightMissionSender>();
    }

    public void SetupNightMissionButton(NightMission mission, bool setupButton = true)
    {
        icon.sprite = mission.Icon;
        myMission = mission;
        nameText.text = myMission.MissionName;
        if (setupButton)
        {
            // The toggle joins the ToggleGroup of a parent object, so only one mission button in
            // that group can be on at a time.
            var toggle = GetComponentInChildren<Toggle>();
            toggle.group = GetComponentInParent<ToggleGroup>();
            toggle.onValueChanged.AddListener(selectMission);
        }
        else
        {
            // With setupButton false, the toggle component is disabled and no listener is added,
            // so the button is display-only.
            GetComponentInChildren<Toggle>().enabled = false;
        }

        foreach (var field in modifierIconFields)
        {
            field.gameObject.SetActive(false);
        }

        // Fields beyond the modifier count stay hidden. modifierIconFields needs at least as many
        // entries as GeneratedModifiers, or indexing throws.
        for (int i = 0; i < mission.GeneratedModifiers.Count; i++)
        {
            modifierIconFields[i].gameObject.SetActive(true);
            modifierIconFields[i].sprite = mission.GeneratedModifiers[i].Icon;
        }

        foreach (var field in starIconFields)
        {
            field.color = disabledStarColor;
        }

        // For example, 3 stars colour the first three fields as enabled and leave the rest
        // disabled. starIconFields must hold at least StarDifficulty entries.
        for (var i = 0; i < mission.StarDifficulty; i++)
        {
            starIconFields[i].color = enabledStarColor;
        }
    }

    public void AssignToggleGroup(ToggleGroup toggleGroup)
    {
        GetComponentInChildren<Toggle>().group = toggleGroup;
    }

    private void selectMission(bool value)
    {
        // Only the on-transition selects the mission. The off event sent to the previously
        // selected toggle in the group is ignored.
        if (value)
        {
            sender.SelectMission(myMission);
        }
    }
}
