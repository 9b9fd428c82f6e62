/*
 * Fills a tooltip-style bubble with the details of one encyclopedia entry and can keep it pinned
 * to a scene transform. Callers first pass the entry to CacheEncyclopediaEntry, which resets every
 * optional setting, then add options through the SetCached methods; ApplyCachedInformation later
 * hides all optional parts and rebuilds title, description, badges, stat bars, flavour, upgrade
 * and unlock lines from those cached values. Unlock state comes from the encyclopedia persistency
 * and the start skin from the skin persistency. While tracking is on, LateUpdate moves the bubble
 * to the target's position each frame until OnClose turns it off.
 */
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class EncyclopediaInfoBubble : AbstractInfoBubble
{
    // Fields
    [SerializeField]
    private CharacterSkinUnlockPersistency skinPersistency;
    [SerializeField]
    private EncyclopediaPersistency persistency;
    [SerializeField]
    private TextMeshProUGUI TitleField;
    [SerializeField]
    private TextMeshProUGUI DescriptionField;
    [SerializeField]
    private GameObject bossZombieText;
    [SerializeField]
    private GameObject legendaryText;

    [Header("Upgrade")]
    [SerializeField]
    private TextMeshProUGUI upgradeTextField;

    [Header("Flavour")]
    [SerializeField]
    private TextMeshProUGUI flavourTextField;

    [Header("Weapon stats")]
    [SerializeField]
    private GameObject statBarsGroup;

    [Header("Item Type")]
    [SerializeField]
    private GameObject itemTypeObject;
    [SerializeField]
    private TextMeshProUGUI itemTypeField;

    [Header("Unlockable")]
    [SerializeField]
    private TextMeshProUGUI unlockableText;
    [SerializeField]
    private GameObject skinToggleHint;

    /// <summary>
    /// Looked up once in Awake; when it is null the legendary and boss labels stay hidden.
    /// </summary>
    private EncyclopediaPanel encyclopediaPanel;
    private IEncyclopediaEntry cachedEntry;
    private IEncyclopediaEntry cachedUnlockable;
    /// <summary>
    /// Transform the bubble follows; CacheEncyclopediaEntry clears it, so SetCachedTrackingPoint
    /// must come after that call.
    /// </summary>
    private Transform cachetTargetPoint;
    /// <summary>
    /// 0 means normal display, 1 keeps the entry name but shows a locked description, and any other
    /// value replaces the title with the locked text and hides the description.
    /// </summary>
    private int cachedForceLockedlevel;
    private bool tracking;
    private bool cachedTypeBadge;
    /// <summary>
    /// Defaults to true so an entry is shown in full only once persistency reports it unlocked.
    /// </summary>
    private bool cachedCheckIfUnlocked = true;
    private bool cachedAddSkinDescription;
    private AbstractWeaponstatBar[] weaponStatBars;

    // Methods
    protected override void Awake()
    {
        base.Awake();
        // Passing true also finds bars under inactive objects, which matters because statBarsGroup
        // is often hidden.
        weaponStatBars = GetComponentsInChildren<AbstractWeaponstatBar>(true);
        encyclopediaPanel = GameObjectSingleton<SingletonLookup>.Instance.InstanceOfType<EncyclopediaPanel>();
        GameObjectSingleton<SingletonLookup>.Instance.InstanceOfType<EncyclopediaInfoBubble>();
    }

    /// <summary>
    /// Call this before any SetCached method, since it resets their values; passing false for
    /// checkIfUnlocked shows full details whatever the persistency says.
    /// </summary>
    public void CacheEncyclopediaEntry(IEncyclopediaEntry entry, bool checkIfUnlocked = true)
    {
        this.cachedEntry = entry;
        this.cachedCheckIfUnlocked = checkIfUnlocked;
        this.cachetTargetPoint = null;
        this.cachedForceLockedlevel = 0;
        this.cachedTypeBadge = false;
        this.cachedUnlockable = null;
        this.cachedAddSkinDescription = false;
    }

    public void SetCachedUnlockable(IEncyclopediaEntry entry)
    {
        this.cachedUnlockable = entry;
    }

    public void SetCachedTrackingPoint(Transform tran)
    {
        this.cachetTargetPoint = tran;
    }

    /// <summary>
    /// With no argument this selects level 1, the name-visible locked view.
    /// </summary>
    public void SetCachedForcedLock(int lockLevel = 1)
    {
        this.cachedForceLockedlevel = lockLevel;
    }

    public void SetCachedShowTypeBadge()
    {
        this.cachedTypeBadge = true;
    }

    public void SetCachedShowAddSkinDescription()
    {
        this.cachedAddSkinDescription = true;
    }

    public override void ApplyCachedInformation()
    {
        // Every apply starts from a hidden state so parts from the previously shown entry do not
        // linger.
        HideAllBubbleObjects();
        // The code-entry description takes priority and ignores any cached entry.
        if (cachedAddSkinDescription)
        {
            SetAddSkinDescription();
            return;
        }

        if (cachedEntry == null)
            return;

        if (cachetTargetPoint != null)
            tracking = true;

        // Because && binds tighter than ||, an AchievementData entry always gets the full view,
        // even with a forced lock; any other entry needs to be unlocked (or unchecked) and a lock
        // level of 0. A locked entry with level 0 falls through to the last branch.
        if ((persistency.IsUnlocked(cachedEntry) || !cachedCheckIfUnlocked) && cachedForceLockedlevel == 0 || cachedEntry is AchievementData)
        {
            // Skins with a skill are titled by the localized skill name instead of the entry name.
            CharacterSkinDefinition skinDefinition = cachedEntry as CharacterSkinDefinition;
            if (skinDefinition != null && skinDefinition.Skill != null)
                TitleField.text = Loca.Get(skinDefinition.Skill.SkillName).ToUpper();
            else
                TitleField.text = cachedEntry.Name.ToUpper();

            DescriptionField.gameObject.SetActive(true);
            SetDescription();

            // The type badge and the legendary/boss labels are exclusive: asking for the badge
            // hides both labels.
            if (!cachedTypeBadge && encyclopediaPanel != null)
            {
                legendaryText.SetActive(encyclopediaPanel.IsLegendaryweapon(cachedEntry));
                bossZombieText.SetActive(encyclopediaPanel.IsBossZombie(cachedEntry));
            }
            else
            {
                legendaryText.SetActive(false);
                bossZombieText.SetActive(false);
            }

            // CheckForToggleableSkin may write the start-skin text into unlockableText; the
            // unlockable block below runs afterwards and overwrites it when an unlockable is
            // cached.
            CheckForStatBars();
            SetupFlavourText();
            SetupUpgrade();
            SetItemTypeBadge();
            CheckForToggleableSkin();
        }
        else if (cachedForceLockedlevel == 1)
        {
            // Level 1 keeps the real name and type badge but replaces the description with the
            // locked text.
            TitleField.text = cachedEntry.Name.ToUpper();
            DescriptionField.gameObject.SetActive(true);
            DescriptionField.text = Loca.Get("specialization/locked").ToUpper();
            SetItemTypeBadge();
        }
        else
        {
            TitleField.text = Loca.Get("specialization/locked").ToUpper();
            DescriptionField.gameObject.SetActive(false);
        }

        // Runs after every branch, so the unlock line shows even when the entry itself is locked.
        if (cachedUnlockable != null)
        {
            unlockableText.gameObject.SetActive(true);
            string text = cachedUnlockable.Name;
            CharacterSkinDefinition skin = cachedUnlockable as CharacterSkinDefinition;
            if (skin != null && skin.Skill != null)
            {
                text = Loca.Get(skin.Skill.SkillName).ToUpper();
            }
            // For a cached weapon named Axe this puts "Axe (WEAPON)" into the localized unlocks_x
            // format.
            unlockableText.text = string.Format(Loca.Get("interface/unlocks_x"), text + " (" + GetTypeString(cachedUnlockable) + ")");
        }
    }

    private void HideAllBubbleObjects()
    {
        itemTypeObject.SetActive(false);
        unlockableText.gameObject.SetActive(false);
        legendaryText.SetActive(false);
        bossZombieText.SetActive(false);
        statBarsGroup.SetActive(false);
        flavourTextField.gameObject.SetActive(false);
        upgradeTextField.gameObject.SetActive(false);
        skinToggleHint.gameObject.SetActive(false);
    }

    private void SetAddSkinDescription()
    {
        // Hiding again here lets this method work on its own, not only from
        // ApplyCachedInformation.
        HideAllBubbleObjects();
        TitleField.text = Loca.Get("interface/code_entry_button_title").ToUpper();
        DescriptionField.gameObject.SetActive(true);
        DescriptionField.text = Loca.Get("interface/code_entry_button_description").ToUpper();
    }

    private void SetDescription()
    {
        WeaponInformation weaponInformation = cachedEntry as WeaponInformation;
        if (weaponInformation != null)
        {
            // Weapons show their base damage followed by the localized damage label rather than a
            // description, and this text is not upper-cased.
            DescriptionField.text = weaponInformation.BaseStats.Damage + " " + Loca.Get("weapon_stats/stat_damage");
            return;
        }
        DescriptionField.text = cachedEntry.Description.ToUpper();
    }

    private void CheckForStatBars()
    {
        WeaponInformation weaponInformation = cachedEntry as WeaponInformation;
        statBarsGroup.SetActive(weaponInformation != null);
        if (weaponInformation != null)
        {
            foreach (AbstractWeaponstatBar abstractWeaponstatBar in weaponStatBars)
            {
                // Each bar receives the same base stats and reads from them the stat it shows.
                abstractWeaponstatBar.NullCheckWeaponStats(weaponInformation.BaseStats);
            }
        }
    }

    private void SetupUpgrade()
    {
        IEquipUpgradable upgradable = cachedEntry as IEquipUpgradable;
        // An item without an upgrade (the medkit) shows no upgrade line, as the upgrader offers none.
        if (upgradable == null || upgradable.Upgrade == null)
        {
            upgradeTextField.gameObject.SetActive(false);
            return;
        }
        upgradeTextField.text = string.Format("{0} {1}", Loca.Get("interface/upgrade_heading"), upgradable.Upgrade.Description).ToUpper();
        upgradeTextField.gameObject.SetActive(true);
    }

    private void CheckForToggleableSkin()
    {
        CharacterSkinDefinition skin = cachedEntry as CharacterSkinDefinition;
        if (skin == null)
            return;

        // Only skins that can be chosen for a start get the toggle hint.
        if (!skin.SelectableForStart)
            return;

        skinToggleHint.gameObject.SetActive(true);

        // The "startable skin" line appears only for the skin currently saved as the start skin.
        if (skin.Id != skinPersistency.StartSkinId)
            return;

        unlockableText.gameObject.SetActive(true);
        unlockableText.text = Loca.Get("interface/startable_skin");
    }

    private void SetupFlavourText()
    {
        IFlavourText flavour = cachedEntry as IFlavourText;
        if (flavour == null)
        {
            flavourTextField.gameObject.SetActive(false);
            return;
        }
        flavourTextField.text = flavour.FlavourText;
        // The field stays hidden when the flavour text is empty.
        flavourTextField.gameObject.SetActive(flavour.FlavourText != string.Empty);
    }

    private void SetItemTypeBadge()
    {
        // Hidden first so an early return leaves no stale badge behind.
        itemTypeObject.SetActive(false);
        if (cachedEntry == null)
            return;

        if (!cachedTypeBadge)
            return;

        itemTypeObject.SetActive(true);
        string typeString = GetTypeString(cachedEntry);
        // Entries that match no known type return an empty string, which hides the badge.
        if (string.IsNullOrEmpty(typeString))
        {
            itemTypeObject.SetActive(false);
            return;
        }

        itemTypeField.text = typeString.ToUpper();
    }

    /// <summary>
    /// Checks run in order and the first match wins, so an entry matching several types gets the
    /// earliest label; an unmatched entry yields an empty string.
    /// </summary>
    public string GetTypeString(IEncyclopediaEntry entry)
    {
        if (entry is SpecialPowerDefinition)
        {
            return Loca.Get("interface/type_special_power").ToUpper();
        }
        if (entry is WeaponInformation || entry is WeaponTypeSpecification)
        {
            return Loca.Get("interface/type_weapon").ToUpper();
        }
        if (entry is BaseItemDefinition)
        {
            return Loca.Get("interface/type_base_item").ToUpper();
        }
        if (entry is AbstractCharacterBoostEffect)
        {
            return Loca.Get("interface/type_leader_buff").ToUpper();
        }
        if (entry is CharacterSkinDefinition)
        {
            return Loca.Get("interface/type_survivor_skin").ToUpper();
        }
        if (entry is AbstractRunModifier)
        {
            return Loca.Get("interface/type_modifier").ToUpper();
        }
        if (entry is AchievementData)
        {
            return Loca.Get("Achievements/achievement").ToUpper();
        }
        return "";
    }

    /// <summary>
    /// Running in LateUpdate lets the bubble follow a target that was moved during this frame's
    /// Update.
    /// </summary>
    private void LateUpdate()
    {
        if (!tracking)
        {
            return;
        }
        if (cachetTargetPoint == null)
        {
            return;
        }
        base.transform.position = cachetTargetPoint.position;
    }

    protected override void OnClose()
    {
        // Stops following; the cached target stays set until the next CacheEncyclopediaEntry.
        this.tracking = false;
    }
}
