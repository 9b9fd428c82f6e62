/*
 * Drives one party member's portrait in the character panel. SetCharacter binds a
 * CharacterBehaviour, subscribes to its stat events and pushes the current level, over-level,
 * experience, health and weapon into the UI at once; the event handlers then keep them current.
 * Awake must run first, because it caches the GUI state manager, leader manager, upgrader and
 * controller selector that SetCharacter and the selection overrides use. GUI state changes decide
 * which parts are visible or clickable, and the selection overrides forward to the parent panel
 * and the upgrader. OnDestroy removes the subscriptions made in Awake and SetCharacter.
 */
using System;
using DG.Tweening;
using I2.Loc;
using UnityEngine;
using UnityEngine.UI;

public class CharacterPortrait : AbstractSlotIcon
{
    [SerializeField]
    [Header("Character")]
    private Image characterField;

    [SerializeField]
    private GameObject gameplayButton;

    [SerializeField]
    private Transform characterBubblePivot;

    [Header("Experience")]
    [SerializeField]
    private GameObject characterExpObject;

    [SerializeField]
    private float expTweenDuration = 0.1f;

    [SerializeField]
    private Image characterExpBar;

    [Header("HealthDisplay")]
    [SerializeField]
    private Image HealthImageField;

    [SerializeField]
    private GameObject DeadOverlay;

    [SerializeField]
    private HealthThresholdGroup healthThresholdGroup;

    [SerializeField]
    private Color deadColor;

    [SerializeField]
    private Image healedIcon;

    /// <summary>
    /// Holds whichever heal-feedback tween is running: first the scale pop, then the fade started
    /// in its completion callback. A new heal can therefore kill either stage.
    /// </summary>
    private Tween healedTween;

    [Header("Character Badges")]
    [SerializeField]
    private Image characterLevelBadge;

    [SerializeField]
    private TMPro.TextMeshProUGUI characterLevelText;

    [SerializeField]
    private TMPro.TextMeshProUGUI characterOverLevelText;

    [SerializeField]
    private CharacterBadgesList badgesList;

    [Header("Weapon")]
    [SerializeField]
    private Inventory weaponInventory;

    [SerializeField]
    private Image weaponImageField;

    [SerializeField]
    private Image weaponBackgroundField;

    [SerializeField]
    private CanvasGroup weaponCanvasGroup;

    [SerializeField]
    private Transform weaponBubblePivot;

    [SerializeField]
    private Sprite noWeaponBackgroundSprite;

    /// <summary>
    /// Taken from the background image in Awake, before any weapon update swaps it, so UpdateWeapon
    /// can restore it after showing the no-weapon sprite.
    /// </summary>
    private Sprite hasWeaponBackgroundSprite;

    [SerializeField]
    private Image rarityIconFieldField;

    [SerializeField]
    [Header("Tween")]
    private float weaponShowDuration;

    [SerializeField]
    private Ease weaponShowEase;

    [HideInInspector]
    public InventoryWeapon EquippedWeapon;

    public bool isLeader { get; set; }

    [HideInInspector]
    public CharacterBehaviour CharacterReference;

    private GUIStateManager guiStateManager;

    private CharacterPanel characterPanel;

    private Com.LuisPedroFonseca.ProCamera2D.ProCamera2D cam;

    /// <summary>
    /// Button colours as configured, cached in Awake. The permanent highlight is built from a copy
    /// of this, and RemovePermanentHighlight restores it.
    /// </summary>
    private ColorBlock originalColorBlock;

    protected override void Awake()
    {
        base.Awake();
        characterPanel = GetComponentInParent<CharacterPanel>();
        // The weapon slot stays invisible until ShowWeapon(true) is called.
        weaponCanvasGroup.alpha = 0f;
        hasWeaponBackgroundSprite = weaponBackgroundField.sprite;
        cam = GameObjectSingleton<SingletonLookup>.Instance.InstanceOfType<Com.LuisPedroFonseca.ProCamera2D.ProCamera2D>();
        guiStateManager = GameObjectSingleton<GUIStateManager>.Instance;
        guiStateManager.OnStateChange += OnStateChange;

        originalColorBlock = MyButton.colors;

        leaderManager = GameObjectSingleton<SingletonLookup>.Instance.InstanceOfType<LeaderManager>();
        leaderManager.NewLeaderAssigned += OnNewLeaderAssigned;
        upgrader = GameObjectSingleton<SingletonLookup>.Instance.InstanceOfType<SurvivorUpgrader>();
        controllerCharacterSelector = GameObjectSingleton<SingletonLookup>.Instance.InstanceOfType<GameplayControllerCharacterSelector>();

        // Applies the state that is current at startup, so visibility is right before any change
        // event arrives.
        OnStateChange(guiStateManager.CurrentState);
    }

    private void OnDestroy()
    {
        if (guiStateManager != null)
        {
            guiStateManager.OnStateChange -= OnStateChange;
        }

        if (CharacterReference != null)
        {
            CharacterReference.Character.Stats.OnLevelChanged -= SetBadgeFromLevel;
            CharacterReference.Character.Stats.OnOverLevelChanged -= SetOverLevel;
            CharacterReference.Character.Stats.OnExpChanged -= UpdateExp;
            CharacterReference.Character.Stats.HealthChanged -= UpdateHealth;
            CharacterReference.Character.Stats.WeaponChanged -= OnWeaponChanged;
            CharacterReference.Character.Stats.OnHealed -= OnHealed;
        }

        if (leaderManager != null)
        {
            leaderManager.NewLeaderAssigned -= OnNewLeaderAssigned;
        }
    }

    private void OnNewLeaderAssigned(CharacterBehaviour leader)
    {
        // isLeader follows whether this portrait's character is the newly assigned leader.
        if (leader == CharacterReference)
        {
            isLeader = true;
        }
        else
        {
            isLeader = false;
        }
    }

    private void OnStateChange(GUIState state)
    {
        // The weapon background takes clicks only in the Base state, and the gameplay button and
        // experience bar appear only in the Game state; any other state turns all three off.
        weaponBackgroundField.raycastTarget = state == GUIState.Base;
        this.gameplayButton.SetActive(state == GUIState.Game);
        characterExpObject.SetActive(state == GUIState.Game);
    }

    private void UpdateExp(int exp)
    {
        // The float cast avoids integer division: 30 experience with 120 required tweens the fill
        // to 0.25 over expTweenDuration.
        characterExpBar.DOFillAmount(
            (float)exp / CharacterReference.Character.Stats.RequiredExperienceForNextLevel,
            expTweenDuration
        ).SetEase(Ease.InOutSine);
    }

    private void UpdateHealth(float old, float curr)
    {
        // For a dead or unset character, the dead overlay and colour are shown and the
        // weapon-change handler is dropped, so later weapon changes no longer refresh this
        // portrait. The old and new health arguments are ignored; only the current stats are read.
        if (CharacterReference == null || CharacterReference.IsCompletelyDamaged)
        {
            if (CharacterReference != null)
            {
                CharacterReference.Character.Stats.WeaponChanged -= OnWeaponChanged;
            }

            DeadOverlay.SetActive(true);
            HealthImageField.color = deadColor;
            return;
        }

        DeadOverlay.SetActive(false);

        // The threshold group maps the remaining health percentage to the colour of its band.
        float healthLeft = CharacterReference.Character.Stats.RemainingHealthPercentage;
        HealthImageField.color = healthThresholdGroup.GetColor(healthLeft);
    }

    public void SetCharacter(CharacterBehaviour _character)
    {
        CharacterReference = _character;
        characterField.sprite = CharacterReference.Character.Representation.Skin.CharacterSkin;
        characterField.SetNativeSize();

        CharacterStats stats = CharacterReference.Character.Stats;
        stats.OnLevelChanged += SetBadgeFromLevel;
        stats.OnOverLevelChanged += SetOverLevel;
        stats.OnExpChanged += UpdateExp;
        stats.HealthChanged += UpdateHealth;
        stats.OnHealed += OnHealed;

        // The heal icon starts collapsed to zero scale; OnHealed pops it in.
        healedIcon.transform.localScale = Vector3.zero;

        // Pushes the current values through the same handlers the events use, so the portrait is
        // correct before any event fires.
        SetBadgeFromLevel(stats.Level);
        SetOverLevel(stats.OverLevel);
        UpdateExp(stats.Experience);

        var health = stats.CurrentHealth;
        // Old and new are the same value here because UpdateHealth reads only the current stats.
        UpdateHealth(health, health);

        stats.WeaponChanged += OnWeaponChanged;
        UpdateWeapon();

        // Sets isLeader from the current leader instead of waiting for the next assignment event.
        OnNewLeaderAssigned(leaderManager.CurrentLeader);
    }

    private const float minTimeBetweenHealFeedbacks = 0.25f;
    /// <summary>
    /// Real time of the last heal feedback that played; it starts at zero.
    /// </summary>
    private float timeOfLastHealFeedback;

    /// <summary>
    /// Don't trigger heal feedbacks too fast.
    /// </summary>
    private void OnHealed(int health)
    {
        // Uses unscaled real time. A heal at 10.0 s plays, one at 10.1 s is skipped, and one at
        // 10.3 s plays again.
        if (Time.realtimeSinceStartup < timeOfLastHealFeedback + minTimeBetweenHealFeedbacks)
        {
            return;
        }

        timeOfLastHealFeedback = Time.realtimeSinceStartup;

        // Kills any running pop or fade so the new feedback restarts from zero scale and full
        // white.
        healedTween?.Kill();

        var t = healedIcon.transform;
        t.localScale = Vector3.zero;
        healedIcon.color = Color.white;

        // Elastic pop to full size over 0.3 s, then a 1 s linear fade. SetUpdate(true) runs both
        // on unscaled time, so they play even while time scale is zero.
        healedTween = t.DOScale(Vector3.one, 0.3f).SetEase(Ease.OutElastic).SetUpdate(true).OnComplete(() =>
        {
            healedTween = healedIcon.DOFade(0, 1f).SetEase(Ease.Linear).SetUpdate(true);
        });
    }

    private void OnWeaponChanged(WeaponInstance weaponInstance)
    {
        UpdateWeapon();
    }

    public InventoryWeapon FindMyWeapon()
    {
        // Returns the first inventory weapon that is equipped and assigned to this portrait's
        // character, or null if there is none.
        foreach (IEquipable item in weaponInventory.EquipablesInInventory)
        {
            var wep = item as InventoryWeapon;
            if (wep.IsEquipped && wep.CharacterAssignedTo != null && wep.CharacterAssignedTo == CharacterReference)
            {
                return wep;
            }
        }

        return null;
    }

    public void UpdateWeapon()
    {
        EquippedWeapon = FindMyWeapon();

        // With no weapon, the icon and rarity badge are hidden and the empty-slot background is
        // shown.
        if (EquippedWeapon == null)
        {
            weaponImageField.enabled = false;
            rarityIconFieldField.enabled = false;
            weaponBackgroundField.sprite = noWeaponBackgroundSprite;
            return;
        }

        weaponImageField.enabled = true;
        weaponBackgroundField.sprite = hasWeaponBackgroundSprite;
        weaponImageField.sprite = EquippedWeapon.Icon;
        weaponImageField.SetNativeSize();
        weaponImageField.rectTransform.RotateIfImageTooHigh();
        
        rarityIconFieldField.enabled = true;
        // The rarity badge takes both its sprite and its tint from the weapon type's rarity.
        rarityIconFieldField.sprite = EquippedWeapon.BuildInformation.WeaponType.Rarity.RarityIcon;
        rarityIconFieldField.color = EquippedWeapon.BuildInformation.WeaponType.Rarity.Color;
    }

    public void SetBadgeFromLevel(int level)
    {
        this.badgesList.GetAndSetImage(level, characterLevelBadge, characterLevelText);
    }
    
    public void SetOverLevel(int level)
    {
        // Over-level text is hidden at zero or below; level 3 shows "+3".
        this.characterOverLevelText.gameObject.SetActive(level > 0);
        this.characterOverLevelText.text = "+" + level.ToString();
    }

    public void ShowWeapon(bool show)
    {
        weaponCanvasGroup.alpha = show ? 1 : 0;
        // Showing the weapon also moves the info-bubble anchor to the weapon pivot; hiding it
        // moves the anchor back to the character pivot.
        bubbleAnchorPoint.transform.localPosition = show
            ? weaponBubblePivot.transform.localPosition
            : characterBubblePivot.transform.localPosition;
    }

    private GameplayControllerCharacterSelector controllerCharacterSelector;

    public override void Select()
    {
        characterPanel.SelectItem(this);
        // Select clears this character from the upgrader, while Highlight sets it there.
        upgrader.ClearSpecificItem(CharacterReference);
    }

    private SurvivorUpgrader upgrader;

    public override void Highlight()
    {
        characterPanel.HighlightItem(this);
        upgrader.SetItem(this, CharacterReference);

        // The controller selector lookup may return null; highlighting then stops after the panel
        // and upgrader are updated.
        if (controllerCharacterSelector == null)
        {
            return;
        }

        controllerCharacterSelector.SelectCharacter(this);
    }

    public override void Deselect()
    {
        characterPanel.DeselectItem();
        upgrader.ClearSpecificItem(CharacterReference);
    }

    private LeaderManager leaderManager;

    public override void SetPermanentHighlight()
    {
        // ColorBlock is a struct, so this edits a copy. Its normal colour takes the highlighted
        // colour, making the button look highlighted without hover.
        var tmpBlock = originalColorBlock;
        tmpBlock.normalColor = originalColorBlock.highlightedColor;
        MyButton.colors = tmpBlock;
    }

    public override void RemovePermanentHighlight()
    {
        MyButton.colors = originalColorBlock;
    }

    public void ZoomToCharacter()
    {
        // Returns early when no character is bound.
        if (CharacterReference == null || CharacterReference.Equals(null))
        {
            return;
        }

        if (CharacterReference.IsCompletelyDamaged)
        {
            //zooming onto the enemies (ghosts) that are following the bleeding out character looks stupid.
            return;
        }

        // Moves the camera only during gameplay.
        if (guiStateManager.CurrentState != GUIState.Game)
        {
            return;
        }

        var pos = CharacterReference.Position;
        // The position counts as valid when the active pathfinding graph finds a nearest node for
        // it. Otherwise the zoom goes to the character's current target, falling back to the
        // position when there is no target.
        bool posIsValid = (AstarPath.active.GetNearest(pos, Pathfinding.NNConstraint.Default).node != null);

        var target = CharacterReference.CurrentTarget;
        var zoomTarget = (posIsValid || target == null) ? pos : target.Position;

        // Zooming works by moving the transform of the camera's first target.
        cam.CameraTargets[0].TargetTransform.position = zoomTarget;
    }
}
