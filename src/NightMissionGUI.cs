/*
 * Mirrors the NightMissionSender found at start. The offer list is rebuilt when its offers change,
 * and the character lists, percentage, modifier text and send button are refreshed when the
 * selected mission changes or a send succeeds. Without a sender the component does nothing
 * further. Every rebuild destroys the container's children and instantiates fresh buttons from the
 * prefabs.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The night mission window: the offered missions as toggles, the survivors that can still be
/// assigned and those assigned to the selected mission, its success chance and modifiers, and the
/// send button.
/// </summary>
public class NightMissionGUI : MonoBehaviour
{
    [SerializeField]
    private NightMissionButton missionButtonPrefab;

    [SerializeField]
    private Transform missionContainer;

    [SerializeField]
    private ToggleGroup missionToggleGroup;

    [SerializeField]
    private CharacterSelectionButton characterButtonPrefab;

    [SerializeField]
    private Transform availableCharactersContainer;

    [SerializeField]
    private Transform assignedCharactersContainer;

    [SerializeField]
    private Text probabilityText;

    [SerializeField]
    private Text modifierInfoText;

    [SerializeField]
    private Button sendButton;

    private NightMissionSender sender;

    private void Start()
    {
        sender = FindObjectOfType<NightMissionSender>();
        if (sender == null)
            return;

        sender.OffersChanged += UpdateMissions;
        sender.SelectedMissionChanged += OnSelectedMissionChanged;
        if (sendButton != null)
            sendButton.onClick.AddListener(SendMission);

        // The views are filled once here, because the events only report later changes.
        UpdateMissions();
        OnSelectedMissionChanged(sender.SelectedMission);
    }

    private void OnDestroy()
    {
        if (sender != null)
        {
            sender.OffersChanged -= UpdateMissions;
            sender.SelectedMissionChanged -= OnSelectedMissionChanged;
        }
    }

    public void SendMission()
    {
        // The views are refreshed only when the sender reports the mission as sent; a refused send
        // leaves them as they were.
        if (sender.SendSelectedMission())
        {
            UpdateCharacters();
            UpdateProbability();
        }
    }

    private void OnSelectedMissionChanged(NightMission mission)
    {
        UpdateCharacters();
        UpdateProbability();
    }

    public void UpdateMissions()
    {
        clear(missionContainer);
        foreach (var mission in sender.OfferedMissions)
        {
            var button = Instantiate(missionButtonPrefab, missionContainer);
            button.SetupNightMissionButton(mission);
            if (missionToggleGroup != null)
                button.AssignToggleGroup(missionToggleGroup);
        }
    }

    public void UpdateCharacters()
    {
        clear(availableCharactersContainer);
        clear(assignedCharactersContainer);
        // With no mission selected, both character lists stay empty.
        if (sender.SelectedMission == null)
            return;

        foreach (var character in sender.AvailableCharacters)
        {
            Instantiate(characterButtonPrefab, availableCharactersContainer).SetupButton(character);
        }

        foreach (var character in sender.SelectedMission.AssignedCharacters)
        {
            Instantiate(characterButtonPrefab, assignedCharactersContainer).SetupButton(character);
        }
    }

    public void UpdateProbability()
    {
        var mission = sender.SelectedMission;
        if (probabilityText != null)
            probabilityText.text = mission == null ? string.Empty : Mathf.RoundToInt(sender.SuccessProbability * 100) + "%";

        if (modifierInfoText != null)
        {
            // Modifiers whose info text is null or empty are left out, and the rest appear one per
            // line.
            modifierInfoText.text = mission == null || mission.GeneratedModifiers == null
                ? string.Empty
                : string.Join("\n", mission.GeneratedModifiers.Select(m => m.GetInfo).Where(i => !string.IsNullOrEmpty(i)));
        }

        if (sendButton != null)
            sendButton.interactable = sender.CanSendSelectedMission;
    }

    private static void clear(Transform container)
    {
        if (container == null)
            return;
        // The children are copied to an array first so destroying them can't disturb the
        // enumeration; Destroy takes effect at the end of the frame, so the old buttons still
        // exist until then.
        foreach (var child in container.Cast<Transform>().ToArray())
        {
            Destroy(child.gameObject);
        }
    }
}
