/*
 * SetCachedInformation stores an item and a locked-slot flag, and ApplyCachedInformation turns
 * them into text, colours and visible sections. Which buttons appear depends on whether the
 * merchant panel is expanded and whether the GUI is in the Base state. Apply first hides every
 * optional part, then fills one case: a locked slot, an empty slot, or an item, adding the upgrade
 * section when the item has one. References are looked up in Start, so Apply relies on Start
 * having run.
 */
using TMPro;
using UnityEngine;

/// <summary>
/// Info bubble for a base item, an empty slot, or the next locked slot with its unlock cost.
/// </summary>
public class BaseItemInfoBubble : AbstractInfoBubble
{
    [SerializeField] private TextMeshProUGUI nameField;
    [SerializeField] private GameObject descriptionObject;
    [SerializeField] private TextMeshProUGUI descriptionField;
    [SerializeField] private TextMeshProUGUI flavourTextField;

    [SerializeField] private GameObject swapButton;
    [SerializeField] private GameObject purchaseButton;

    [Header("Upgrade")]
    [SerializeField] private GameObject upgradeObject;
    [SerializeField] private TextMeshProUGUI upgradeTitleField;
    [SerializeField] private TextMeshProUGUI upgradeDescriptionField;
    [SerializeField] private GameObject costObject;
    [SerializeField] private TextMeshProUGUI costField;
    [SerializeField] private Color standardUpgradeColor = Color.white;
    [SerializeField] private Color upgradedUpgradeColor = Color.white;
    [SerializeField] private GameObject upgradeButton;

    [Header("Unlock")]
    [SerializeField] private BaseItemSlotManager baseItemSlotManager;
    [SerializeField] private GameObject unlockCostObject;
    [SerializeField] private TextMeshProUGUI unlockCostField;

    /// <summary>
    /// Localization keys, resolved through Loca.Get.
    /// </summary>
    private const string noItem_string = "interface/no_base_item";
    private const string upgrade_heading = "interface/upgrade_heading";
    private const string upgraded_heading = "interface/upgraded_heading";
    private const string lockedslot_heading = "interface/unlock_item_slot_heading";
    private const string lockedslot_description = "interface/unlock_item_slot_description";

    private BaseItemDefinition cachedItem;
    private bool cachedIsLocked;

    private GUIStateManager guiStateManager;
    private MerchantPanel merchantPanel;
    private UpgradeCostModifierProvider upgradeCostModifierProvider;

    protected override void Start()
    {
        base.Start();
        guiStateManager = GameObjectSingleton<GUIStateManager>.Instance;
        // Null when there is no MerchantShop, in which case merchant mode never counts as open.
        merchantPanel = GameObjectSingleton<SingletonLookup>.Instance.InstanceOfType<MerchantShop>()?.Panel;
        // Optional: without a provider, the unmodified upgrade cost is shown.
        upgradeCostModifierProvider = FindObjectOfType<UpgradeCostModifierProvider>();
    }

    /// <summary>
    /// A locked slot wins over the item: Apply ignores the item when lockedSlot is true.
    /// </summary>
    public void SetCachedInformation(BaseItemDefinition item, bool lockedSlot = false)
    {
        cachedItem = item;
        cachedIsLocked = lockedSlot;
    }

    public override void ApplyCachedInformation()
    {
        // An open merchant panel means purchase mode: purchase shown, swap and upgrade hidden.
        bool merchantOpen = merchantPanel != null && merchantPanel.IsExpanded;
        bool inBase = guiStateManager.CurrentState == GUIState.Base;

        swapButton.SetActive(!merchantOpen && inBase);
        purchaseButton.SetActive(merchantOpen);
        // Hides every optional part first, so sections from the previously shown item do not
        // linger. Each case below turns on only what it needs.
        upgradeObject.SetActive(false);
        costObject.SetActive(false);
        upgradeButton.SetActive(false);
        unlockCostObject.SetActive(false);
        flavourTextField.gameObject.SetActive(false);

        if (cachedIsLocked)
        {
            nameField.text = Loca.Get(lockedslot_heading).ToUpper();
            descriptionField.text = Loca.Get(lockedslot_description).ToUpper();
            descriptionObject.SetActive(true);
            // Read from the slot manager each time, so the cost shown is the current one.
            unlockCostField.text = baseItemSlotManager.NextSlotCost.ToString();
            unlockCostObject.SetActive(true);
            // The purchase button keeps the state set above; only swap is withdrawn for a locked
            // slot.
            swapButton.SetActive(false);
            return;
        }

        if (cachedItem == null)
        {
            nameField.text = Loca.Get(noItem_string).ToUpper();
            descriptionObject.SetActive(false);
            return;
        }

        descriptionObject.SetActive(true);
        nameField.text = cachedItem.Name.ToUpper();
        descriptionField.text = cachedItem.Description.ToUpper();

        string flavourText = cachedItem.FlavourText;
        // The text is always set, but it is shown only when there is flavour text.
        flavourTextField.text = $"'{flavourText}'";
        flavourTextField.gameObject.SetActive(!string.IsNullOrEmpty(flavourText));

        // The upgrade section appears only when the upgrade is itself a BaseItemDefinition.
        var upgrade = cachedItem.Upgrade as BaseItemDefinition;
        if (upgrade == null)
        {
            return;
        }

        // The heading, and both colours below, switch on whether this item has already been
        // upgraded.
        upgradeTitleField.text = Loca.Get(cachedItem.IsUpgraded ? upgraded_heading : upgrade_heading).ToUpper();
        upgradeDescriptionField.text = upgrade.Description.ToUpper();
        Color upgradeColor = cachedItem.IsUpgraded ? upgradedUpgradeColor : standardUpgradeColor;
        upgradeTitleField.color = upgradeColor;
        upgradeDescriptionField.color = upgradeColor;
        upgradeObject.SetActive(true);

        // Cost and button only for items not yet upgraded, and only in the base.
        if (!cachedItem.IsUpgraded && inBase && !merchantOpen)
        {
            // The modifier can produce fractions. For example, 67.5 rounds to 68, the same figure
            // the player is shown.
            int cost = upgradeCostModifierProvider != null
                ? Mathf.RoundToInt(upgradeCostModifierProvider.ModifiedUpgradeCost(cachedItem.UpgradeCost))
                : cachedItem.UpgradeCost;
            costField.text = cost.ToString();
            costObject.SetActive(true);
            upgradeButton.SetActive(true);
        }
    }
}
