/*
 * Lets the player type a code that unlocks a character skin. Start collects the skins that have an
 * unlock code, and ShowPanel clears and focuses the input and hides the result text. HandleConfirm
 * compares the input against those codes and reports failure, an already owned skin, or success.
 * On success it records the unlock and opens the skin category of the encyclopedia.
 */
using System;
using System.Linq;
using TMPro;
using UnityEngine;

public class CodeEntryPanel : AbstractExpandablePanelWithBackground
{
    [SerializeField]
    private AvailableCharacterSkins skinLookup;

    [SerializeField]
    private EncyclopediaPersistency encyclopediaPersistency;

    [SerializeField]
    private CharacterSkinUnlockPersistency characterPersistency;

    [SerializeField]
    private TextMeshProUGUI contextField;

    [SerializeField]
    private Color successColor;

    [SerializeField]
    private Color failColor;

    [SerializeField]
    private TMP_InputField inputField;

    /// <summary>
    /// Holds only skins with a non-empty unlock code. It is filled in Start, so HandleConfirm needs
    /// Start to have run.
    /// </summary>
    private CharacterSkinDefinition[] unlockableSkins;

    private EncyclopediaPanel encyclopediaPanel;

    protected override void Start()
    {
        base.Start();
        encyclopediaPanel = FindObjectOfType<EncyclopediaPanel>();
        unlockableSkins = skinLookup.Objects<CharacterSkinDefinition>().Where(t => !string.IsNullOrEmpty(t.UnlockCode)).ToArray();
    }

    public override void ShowPanel()
    {
        base.ShowPanel();
        this.inputField.text = "";
        this.inputField.Select();
        HideContext();
    }

    public void HandleConfirm()
    {
        // Case-insensitive match, so code "abc" matches input "ABC"; the first matching skin wins.
        var found = unlockableSkins.FirstOrDefault(t => t.UnlockCode.ToLower() == this.inputField.text.ToLower());
        if (found != null)
        {
            if (characterPersistency.UnlockedSkinIds.Contains(found.Id))
            {
                SetAlreadyUnlocked(found.Name);
                return;
            }
            else
            {
                SetSuccess(found.Name);
                // Success marks the skin as seen in the encyclopedia, unlocks it and makes it the
                // starting skin. It then selects the first encyclopedia category whose first
                // content is a skin definition.
                encyclopediaPersistency.SetUnlockState(found, EncyclopediaUnlockState.Seen);
                characterPersistency.SetSkinUnlocked(found.Id);
                characterPersistency.SetStartSkinId(found.Id);
                encyclopediaPanel.SelectCategory(encyclopediaPanel.Categories.FirstOrDefault(t => t.Contents[0] is CharacterSkinDefinition));
            }
        }
        else
        {
            SetFailed();
        }
    }

    public void HandleCancel()
    {
        HidePanel();
    }

    public void HideContext()
    {
        contextField.gameObject.SetActive(false);
    }
    
    public void SetFailed()
    {
        this.contextField.gameObject.SetActive(true);
        this.contextField.color = failColor;
        // Messages are localised and upper-cased; the success and already-unlocked messages insert
        // the skin name into the localised format string.
        this.contextField.text = Loca.Get("interface/code_entry_fail").ToUpper();
    }


    public void SetSuccess(string characterName)
    {
        this.contextField.gameObject.SetActive(true);
        this.contextField.color = successColor;
        this.contextField.text = string.Format(Loca.Get("interface/code_entry_success"), characterName).ToUpper();
    }

    public void SetAlreadyUnlocked(string characterName)
    {
        this.contextField.gameObject.SetActive(true);
        this.contextField.color = failColor;
        this.contextField.text = string.Format(Loca.Get("interface/code_entry_already_unlocked"), characterName).ToUpper();
    }
}
