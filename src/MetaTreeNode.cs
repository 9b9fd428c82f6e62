/*
 * A selectable icon in a meta progression tree or unlock panel that shows one unlockable object,
 * its lock state, the level needed and its connection lines. ApplyItem builds the visuals from the
 * object's type and the specialization, and the other setters adjust that result, so they come
 * after it. Selection, highlight and deselection are forwarded to whichever of the two parent
 * panels Awake found, preferring MetaTreePanel, and each also toggles a highlight object.
 */
using DG.Tweening;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

public class MetaTreeNode : AbstractSelectableIcon {
    [SerializeField] protected GameObject HighLightObject = null;
    [SerializeField] protected LayoutElement layout = null;

    private MetaTreePanel metaTreePanel;
    private MetaUnlocksPanel metaUnlockPanel;

    /// <summary>
    /// Either panel lookup can return null, and the forwarding methods check both before calling.
    /// </summary>
    protected override void Awake() {
        base.Awake();
        metaTreePanel = GetComponentInParent<MetaTreePanel>();
        metaUnlockPanel = GetComponentInParent<MetaUnlocksPanel>();
    }

    /// <summary>
    /// Both are set only by ApplyItem and are read by TrySetAsStartingItem as well as by outside
    /// callers.
    /// </summary>
    public RunSpecialization Specialization { get; private set; }
    public ScriptableObject MyObject { get; private set; }

    [SerializeField] private TextMeshProUGUI levelField = null;

    [Header("Unlocking")]
    [SerializeField] private Color unlockedColor = default;
    /// <summary>
    /// lockedColor always tints the base background, while the serialized unlockedColor is
    /// overwritten by the specialization color in every ApplyItem.
    /// </summary>
    [SerializeField] private Color lockedColor = default;

    [Header("Weapon")]
    [SerializeField] private Sprite weaponBackground = null;
    [SerializeField] private Sprite weaponLockedBackground = null;
    [SerializeField] private Color weaponBackgroundColor = default;

    [Header("Base Item")]
    [SerializeField] private Sprite baseItemBackground = null;
    [SerializeField] private Sprite baseItemLockedBackground = null;
    [SerializeField] private Color baseItemBackgroundColor = default;

    [Header("Power")]
    [SerializeField] private Sprite powerBackground = null;
    [SerializeField] private Sprite powerLockedBackground = null;

    [Header("Leader Buff")]
    [SerializeField] private Sprite leaderBuffBackground = null;
    [SerializeField] private Sprite leaderBuffLockedBackground = null;

    [Header("Modifier")]
    [SerializeField] private Color modifierBackgroundColor = default;

    [Header("Skin")]
    [SerializeField] private Sprite skinBackground = null;
    [SerializeField] private Sprite skinLockedBackground = null;
    [SerializeField] private Color skinBackgroundColor = default;

    /// <summary>
    /// ApplyItem turns on exactly one of these two connection objects according to the lock state,
    /// and SetAsFirstNode turns both off.
    /// </summary>
    [SerializeField] [Header("Connection")] private GameObject unlockedConnection = null;

    [SerializeField] private GameObject lockedConnection = null;

    [Header("Staring Item")]
    [SerializeField] private Image startingTextBackground = null;
    [SerializeField] private TextMeshProUGUI startingField = null;
    [SerializeField] private Color modifierTextColor = default;


    [Header("References")]
    [SerializeField] private Image backgroundField = null;
    [SerializeField] private Image unlockedBackgroundField = null;
    [SerializeField] private GameObject itemObject = null;
    [SerializeField] private Image ItemBackgroundField = null;
    [SerializeField] private Image ItemField = null;
    [SerializeField] private Image LockedOverlayField  = null;
    /// <summary>
    /// Faded in alongside the unlocked background by PlayUnlockingAnimation.
    /// </summary>
    [SerializeField] private CanvasGroup newBadge = null;


    public void ApplyItem(ScriptableObject _object, RunSpecialization _specialization, int levelNeeded, bool forceUnlocked = false) {
        MyObject = _object;
        Specialization = _specialization;
        bool isStarting = Specialization.IsInitial(MyObject);
        // A node is locked only if it is not forced, holds an object, is not available to the
        // specialization and is not an initial item, so a null object is never locked.
        bool isLocked = !forceUnlocked && _object != null && !Specialization.IsAvailable(MyObject) && !isStarting;
        levelField.text = levelNeeded.ToString();
        unlockedColor = _specialization.SpecializationColor;

        // The unlocked background sits over the locked one, and its alpha is set instantly to 0 or
        // 1 after killing any running unlock fade, so a reapply cancels an animation in progress.
        backgroundField.color = lockedColor;

        unlockedBackgroundField.color = unlockedColor;
        unlockedBackgroundField.DOKill();
        unlockedBackgroundField.DOFade(isLocked ? 0 : 1, 0);

        lockedConnection.SetActive(isLocked);
        unlockedConnection.SetActive(!isLocked);
        LockedOverlayField.gameObject.SetActive(isLocked);

        // Reset to white so that power and leader buff nodes, which set no color, do not keep a
        // tint from an earlier item.
        ItemBackgroundField.color = Color.white;

        itemObject.SetActive(true);
        // The types are checked in order, and the first match decides the background, the locked
        // overlay and the icon; modifiers reuse the base item sprites.
        if (MyObject is WeaponInformation) {
            WeaponInformation wi = MyObject as WeaponInformation;
            ItemBackgroundField.sprite = weaponBackground;
            LockedOverlayField.sprite = weaponLockedBackground;
            ItemField.sprite = wi.WeaponIcon;
            ItemBackgroundField.color = weaponBackgroundColor;
        }
        else if (MyObject is BaseItemDefinition) {
            BaseItemDefinition def = (MyObject as BaseItemDefinition);
            ItemBackgroundField.sprite = baseItemBackground;
            LockedOverlayField.sprite = baseItemLockedBackground;
            ItemField.sprite = def.Icon;
            ItemBackgroundField.color = baseItemBackgroundColor;
        }
        else if (MyObject is SpecialPowerDefinition) {
            SpecialPowerDefinition pow = (MyObject as SpecialPowerDefinition);
            ItemBackgroundField.sprite = powerBackground;
            LockedOverlayField.sprite = powerLockedBackground;
            ItemField.sprite = pow.Icon;
        }
        else if (MyObject is AbstractCharacterBoostEffect) {
            AbstractCharacterBoostEffect chaBo = MyObject as AbstractCharacterBoostEffect;
            ItemBackgroundField.sprite = leaderBuffBackground;
            LockedOverlayField.sprite = leaderBuffLockedBackground;
            ItemField.sprite = chaBo.Icon;
        }
        else if (MyObject is CharacterSkinDefinition) {
            CharacterSkinDefinition skin = (MyObject as CharacterSkinDefinition);
            ItemBackgroundField.sprite = skinBackground;
            LockedOverlayField.sprite = skinLockedBackground;
            ItemField.sprite = skin.CharacterSkin;
            ItemBackgroundField.color = skinBackgroundColor;
        }
        else if (MyObject is AbstractRunModifier) {
            AbstractRunModifier modifier = MyObject as AbstractRunModifier;
            ItemBackgroundField.sprite = baseItemBackground;
            LockedOverlayField.sprite = baseItemLockedBackground;
            ItemField.sprite = modifier.Icon;
            ItemBackgroundField.color = modifierBackgroundColor;
        } else {
            // Objects of none of these types, including null, hide the item image entirely.
            itemObject.SetActive(false);
        }

        // Sizes each image to its newly assigned sprite, because the sprites differ per item type.
        ItemBackgroundField.SetNativeSize();
        LockedOverlayField.SetNativeSize();
        ItemField.SetNativeSize();
    }

    /// <summary>
    /// Shows a name in the starting-item text field in place of the level number, using the
    /// modifier text color.
    /// </summary>
    public void SetItemName(string itemName) {
        startingField.text = itemName;
        startingField.color = modifierTextColor;
        levelField.gameObject.SetActive(false);
    }

    public void TrySetAsStartingItem() {
        // Only base items and powers get a label, with a localized key chosen by type and a badge
        // tinted by the specialization; other types leave the node unchanged.
        if (MyObject is BaseItemDefinition || MyObject is SpecialPowerDefinition) {
            startingField.text = Loca.Get(MyObject is BaseItemDefinition ? "interface/starting_item" : "interface/starting_power");
            startingTextBackground.color = Specialization.SpecializationColor;

            levelField.gameObject.SetActive(false);
            startingTextBackground.gameObject.SetActive(true);
        }
    }

    /// <summary>
    /// Call this after ApplyItem, because ApplyItem re-enables one of the connections.
    /// </summary>
    public void SetAsFirstNode() {
        lockedConnection.SetActive(false);
        unlockedConnection.SetActive(false);
    }

    /// <summary>
    /// Hides the unlocked background at once, for example before PlayUnlockingAnimation fades it
    /// back in over its duration.
    /// </summary>
    public void SetVisuallyLocked() {
        unlockedBackgroundField.DOKill();
        unlockedBackgroundField.DOFade(0, 0);
    }

    public void PlayUnlockingAnimation(float duration) {
        unlockedBackgroundField.DOKill();
        unlockedBackgroundField.DOFade(1, duration);
        newBadge.DOFade(1, duration);
    }

    /// <summary>
    /// Select and Highlight differ only in which panel method they call, and both show the
    /// highlight object even when no panel was found.
    /// </summary>
    public override void Select() {
        if (metaTreePanel != null) {
            metaTreePanel.SelectItem(this);
        }
        else if (metaUnlockPanel != null) {
            metaUnlockPanel.SelectItem(this);
        }

        HighLightObject.SetActive(true);
    }
    public override void Highlight() {
        if (metaTreePanel != null) {
            metaTreePanel.HighlightItem(this);
        }
        else if (metaUnlockPanel != null) {
            metaUnlockPanel.HighlightItem(this);
        }

        HighLightObject.SetActive(true);
    }
    /// <summary>
    /// Clears the panel selection, if a panel was found, and hides the highlight.
    /// </summary>
    public override void Deselect() {
        if (metaTreePanel != null) {
            metaTreePanel.DeselectItem();
        }
        else if (metaUnlockPanel != null) {
            metaUnlockPanel.DeselectItem();
        }

        HighLightObject.SetActive(false);
    }
}
