/*
 * Shows one encyclopedia entry in a grid cell: its sprite tinted by lock state, legendary or
 * custom frames, a new-entry bubble, an optional reward icon and, for character skins selectable
 * at start, a marker for the current start skin. SetEntry fills all of this from the persisted
 * unlock state. It must run before Select, Highlight or Deselect, which rely on the parent
 * EncyclopediaPanel it finds. Highlighting marks an Unlocked entry as Seen, and selecting a
 * start-selectable skin toggles it as the start skin.
 */
using UnityEngine;
using DG.Tweening;
using UnityEngine.Events;
using UnityEngine.UI;

public class EncyclopediaIcon : AbstractSelectableIcon
{
    [SerializeField]
    private CharacterSkinUnlockPersistency skinPersistency;
    [SerializeField]
    private EncyclopediaPersistency persistency;
	[SerializeField]
	private Image iconField;
	
	[SerializeField]
	[Header("Legendary")]
	private GameObject LegendaryBorder;
	[SerializeField]
	private GameObject LegendaryBackground;
	
	[SerializeField]
	[Header("Custom")]
	private GameObject CustomBorder;
	[SerializeField]
	private GameObject CustomBackground;

	[SerializeField]
	[Header("Highlight")]
	private GameObject HighLightObject;
	[SerializeField]
	private GameObject NewEntryBubble;
	
	[Header("Locking")]
	[SerializeField]
	private Color lockedColorTint;
	[SerializeField]
	private GameObject lockedOverlay;
	[SerializeField]
	private GameObject lockedBackground;

	[Header("Unlockable")]
	[SerializeField]
	private GameObject unlockableObject;
	[SerializeField]
	private Image unlockableImageField;
	
	[SerializeField]
	[Header("Selectable Skin")]
	private GameObject selectedSkinObject;

	private EncyclopediaPanel encyclopediaPanel;

	public IEncyclopediaEntry Unlockable { get; set; }
	public IEncyclopediaEntry MyEntry { get; private set; }

	public Vector2 ForcedSize { get; private set; }
	
	private EncyclopediaUnlockState unlockedState;

    public bool Displaying
    {
        get => displaying;
        set
        {
            // Repeat values are skipped, so SetActive is only called on a real change.
            if (displaying == value)
            {
                return;
            }

            displaying = value;
            gameObject.SetActive(displaying);
        }
    }

    private bool displaying = true;

    private void OnDisable()
    {
        if (skinPersistency != null) skinPersistency.OnStartSkinSet -= OnStartSkinSet;
    }

    public void SetEntry(IEncyclopediaEntry entry, Vector2 forcedSize)
	{
        MyEntry = entry;

        if (encyclopediaPanel == null)
        {
            encyclopediaPanel = GetComponentInParent<EncyclopediaPanel>();
        }

        // A null entry leaves the visuals from any earlier entry as they were.
        if (MyEntry == null)
		{
			return;
		}

		unlockedState = persistency.GetUnlockedState(entry);
		// Any state whose underlying value is above zero counts as unlocked.
		var unlocked = unlockedState > 0;
		
		iconField.sprite = MyEntry.Icon;
        ForcedSize = forcedSize;
		// A zero size means no override, so the sprite's own pixel size is used.
		if (forcedSize == Vector2.zero)
		{
			iconField.SetNativeSize();
		}
		else
		{
			iconField.GetComponent<RectTransform>().sizeDelta = forcedSize;
		}

		iconField.color = unlocked ? Color.white : lockedColorTint;

        // Flip weapons icons so they are facing the correct way
        if(MyEntry is WeaponInformation)
        {
            iconField.rectTransform.RotateIfImageTooHigh();
        }
        else
        {
            // Clears any rotation left from a weapon entry shown earlier in this icon.
            iconField.rectTransform.localEulerAngles = Vector3.zero;
        }

		lockedOverlay.SetActive(!unlocked);
		lockedBackground.SetActive(!unlocked);

		// Any reward from an earlier entry is cleared here, so SetUnlockable has to be called
		// after SetEntry.
		Unlockable = null;
		unlockableObject.SetActive(false);
		
		selectedSkinObject.SetActive(false);
		
		var legendary = false;
		var custom = false;
		if (encyclopediaPanel != null)
		{
			legendary = encyclopediaPanel.IsBossZombie(MyEntry) || encyclopediaPanel.IsLegendaryweapon(MyEntry);
			custom = encyclopediaPanel.IsCustomweapon(MyEntry);
		}
        LegendaryBorder.SetActive(legendary && unlocked);
		LegendaryBackground.SetActive(legendary && unlocked);
		CustomBorder.SetActive(custom && unlocked);
		CustomBackground.SetActive(custom && unlocked);

		// The bubble shows only for Unlocked, not Seen, and Highlight moves the entry to Seen.
		NewEntryBubble.SetActive(unlockedState == EncyclopediaUnlockState.Unlocked);
        
        var myCharacter = MyEntry as CharacterSkinDefinition;
        if (myCharacter != null && myCharacter.SelectableForStart)
        {
            // Start-selectable skins always get the legendary frame, even when locked or not
            // legendary.
            LegendaryBorder.SetActive(true);
	        LegendaryBackground.SetActive(true);

            // Removing the handler first keeps repeated SetEntry calls from subscribing the
            // same handler twice.
            skinPersistency.OnStartSkinSet -= OnStartSkinSet;
            skinPersistency.OnStartSkinSet += OnStartSkinSet;
            // Sets the marker from the stored start skin right away instead of waiting for the
            // next change.
            OnStartSkinSet(skinPersistency.StartSkinId);
        }
        else
        {
            skinPersistency.OnStartSkinSet -= OnStartSkinSet;
        }

    }

	public void SetUnlockable(ScriptableObject _unlockable)
	{
		Debug.Log("set unlock");
		if (_unlockable == null)
		{
			return;
		}
		// Assets that are not an IEncyclopediaEntry are ignored, leaving any reward state
		// unchanged.
		if (!(_unlockable is IEncyclopediaEntry entry))
		{
			return;
		}

		Unlockable = entry;
		
		unlockableObject.SetActive(true);
		unlockableImageField.sprite = Unlockable.Icon;
        unlockableImageField.SetNativeSize();
    }

    private void ToggleSelectableSkin()
    {
        var characterDefinition = MyEntry as CharacterSkinDefinition;
        
		if (characterDefinition == null)
		{
			return;
		}

		if (!characterDefinition.SelectableForStart)
		{
			return;
		}
        
        var alreadySelected = skinPersistency.StartSkinId == characterDefinition.Id;
        // Choosing the current start skin again clears it with an empty id; otherwise this skin
        // becomes the start skin. E.g. with start skin A, selecting A gives none.
        skinPersistency.SetStartSkinId(alreadySelected ? "" : characterDefinition.Id);
    }

    private void OnStartSkinSet(string newSkin)
    {
        var characterDefinition = MyEntry as CharacterSkinDefinition;

        if (characterDefinition == null)
        {
            return;
        }

        if (!characterDefinition.SelectableForStart)
        {
            return;
        }
                
        // Every subscribed start-selectable icon runs this, so only the one whose Id matches keeps
        // its marker.
        selectedSkinObject.SetActive(newSkin == characterDefinition.Id);
    }

    public override void Select()
	{
		// Runs before the panel is told, so the start skin is already updated when SelectItem
		// runs.
		ToggleSelectableSkin();
        
		encyclopediaPanel.SelectItem(this);
		HighLightObject.SetActive(true);
    }
	
	public override void Highlight()
	{
		// Only the first highlight of an Unlocked entry writes Seen and hides the bubble; later
		// highlights skip this.
		if (unlockedState == EncyclopediaUnlockState.Unlocked)
		{
			unlockedState = EncyclopediaUnlockState.Seen;
			persistency.SetUnlockState(MyEntry, unlockedState);
			
			NewEntryBubble.SetActive(false);
		}

		encyclopediaPanel.HighlightItem(this);
		HighLightObject.SetActive(true);
	}
	
	public override void Deselect()
	{
		encyclopediaPanel.DeselectItem();
		HighLightObject.SetActive(false);
	}
}
