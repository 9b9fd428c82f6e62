/*
 * Fills a weapon inspection panel from an InventoryWeapon and switches its action buttons
 * according to the GUI state and whether the merchant panel is open. ApplyWeapon either shows the
 * empty-slot layout and returns, or reads stats from the weapon's InspectionInstance. When a
 * temporary character is given, that character's stats are layered on for the length of the call.
 * It then writes the name, image, damage, rarity and buttons, and rebuilds the modification list.
 * Start resolves the singletons that ApplyWeapon reads, so it has to run first.
 */
using System.Linq;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// A panel meant to display various non-interactable information about a weapon
/// </summary>
public class PopupWeaponDisplay : MonoBehaviour
{
    #region Main Panels
    [Header("Main Panels")]
    [SerializeField] GameObject equippedPanel = default;

    [SerializeField] GameObject notEquippedPanel = default;
    #endregion

    #region Header
    [Header("Basic Weapon Information")]
    [SerializeField] TextMeshProUGUI weaponNameField = default;

    [SerializeField] Image weaponImageField = default;
    #endregion

    #region Flavour text
    [Header("Flavour Text")]
    [SerializeField] GameObject flavourTextObject = default;

    [SerializeField] TextMeshProUGUI flavourTextField = default;
    #endregion

    #region Weapon Stats
    [Header("Weapon Stats")]
    [SerializeField] TextMeshProUGUI weaponDamagePerSecond = default;  
    [SerializeField] TextMeshProUGUI bulletMultiplier = default;  
    [SerializeField] TextMeshProUGUI weaponLevelField = default;
    #endregion

    #region Rarity Panel
    [Header("Rarity")]
    [SerializeField] Image rarityIconFieldField = default;
    #endregion

    #region Repair Panel
    [Header("Repair")]
    [SerializeField] GameObject repairButton = default;

    [SerializeField] TextMeshProUGUI repairCost = default;

    [SerializeField] GameObject repairMessage = default;
    #endregion

    #region Modifications Panel
    [Header("Modifications")]
    [SerializeField] GameObject modificationsObject = default;

    [SerializeField] Transform modificationsContent = default;
    
    [SerializeField] GameObject modificationPrefab = default;
    
    /// <summary>
    /// Regular mod colours: the number colour is passed into the mod description builder, while the
    /// text colour is set on the label itself.
    /// </summary>
    [SerializeField] Color modificationTextColor = Color.white;

    [SerializeField] Color modificationNumberColor = Color.white;

    /// <summary>
    /// Used instead of the regular colours when a mod is flagged as a bonus mod.
    /// </summary>
    [SerializeField] Color bonusModificationTextColor = Color.white;

    [SerializeField] Color bonusModificationNumberColor = Color.white;

    /// <summary>
    /// Stat-modifier mods whose buff appears in this array are left out of the list.
    /// </summary>
    [SerializeField] WeaponBuffs[] modTypesToIgnore = default;
    #endregion

    #region Sell Panel
    [Header("Selling")]
    [SerializeField] GameObject sellObject = default;
    WeaponScrapper weaponScrapper;
    #endregion

    [Header("Misc")]
    [SerializeField] GameObject brokenBadge = default;
    [SerializeField] GameObject swapButton = default;
    [SerializeField] GameObject purchaseButton = default;
    [SerializeField] GameObject healButton = default;
    [SerializeField] GameObject baseStatsSpacer = default;

    MerchantShop merchantShop;
    MerchantPanel merchantPanel;
    GUIStateManager guiStateManager;

    /// <summary>
    /// Raised with null for an empty slot, and otherwise with the weapon before its name and stats
    /// are written.
    /// </summary>
    public event System.Action<InventoryWeapon> OnWeaponApplied;

    void Start()
    {
        weaponScrapper = GameObjectSingleton<SingletonLookup>.Instance.InstanceOfType<WeaponScrapper>();
        merchantShop = GameObjectSingleton<SingletonLookup>.Instance.InstanceOfType<MerchantShop>();
        merchantPanel = merchantShop.Panel;
        guiStateManager = GameObjectSingleton<GUIStateManager>.Instance;
    }

    /// <summary>
    /// Apply a weapon to the display.
    /// </summary>
    /// <param name="weapon">The weapon to apply</param>
    public void ApplyWeapon(InventoryWeapon weapon, CharacterBehaviour tempCharacter = null)
    {
        // True only in the Base GUI state. Swap, repair, sell and the broken badge require it,
        // while the heal button requires it to be false.
        bool panelExpanded = guiStateManager.CurrentState == GUIState.Base;

        // Determine if something is equipped
        bool isEquipped = weapon != null;
        // Read on each call; while the merchant panel is open, the purchase button is the only
        // action control shown.
        bool isAtMerchantScreen = merchantPanel.IsExpanded;

        // Activate stuff according to equip state
        equippedPanel.SetActive(isEquipped);
        notEquippedPanel.SetActive(!isEquipped);

        // Cleared up front so a multiplier from a previously shown weapon does not remain when the
        // new one fires one bullet or is unrepaired.
        bulletMultiplier.text = "";

        // if no weapon is equipped, disable various displays and interactables
        if (isEquipped == false)
        {
            baseStatsSpacer.SetActive(false);
            // An empty slot still shows the swap button in the Base state; every other action
            // control is hidden.
            swapButton.SetActive(panelExpanded);
            repairButton.SetActive(false);
            repairMessage.SetActive(false);
            sellObject.SetActive(false);
            purchaseButton.SetActive(false);
            healButton.SetActive(false);
            flavourTextObject.SetActive(false);
            OnWeaponApplied?.Invoke(null);
            return;
        }


        // The instance to draw from
        WeaponInstance displayInstance = weapon.InspectionInstance;
        if (tempCharacter != null)
        {
            // Layers the character's stats onto the weapon's inspection instance. The call at the
            // end of this method removes them again, so no return may be added between the two.
            displayInstance.AssignOnlyCharacterStats(tempCharacter);
        }

        OnWeaponApplied?.Invoke(weapon);

        // A bullet speed of exactly zero is treated as melee, which adds a localized melee suffix
        // to the name.
        var hasProjectile = displayInstance.BulletSpeed != 0;

        // Apply name
        weaponNameField.text = weapon.Name.ToUpper();
        // Level is zero-based here, so level 0 is displayed as LVL 1.
        weaponLevelField.text = "LVL " + (displayInstance.Level + 1);

        if (!hasProjectile)
        {
            weaponNameField.text += " (" + Loca.Get("weapon_stats/stat_melee").ToUpper() + ")";
        }

        // Apply rarity color to name
        weaponNameField.color = weapon.BuildInformation.WeaponType.Rarity.Color;

        // Apply image
        weaponImageField.sprite = weapon.Icon;
        weaponImageField.SetNativeSize();
        weaponImageField.rectTransform.RotateIfImageTooHigh();

        #region Get weapon statistics for the panel

        var dps = displayInstance.Damage;
        // At least one bullet is assumed, so a zero or negative count still reads as a single
        // shot.
        var bullets = Mathf.Max(1, GetBulletCount(displayInstance));

        var information = weapon.BuildInformation.WeaponType.WeaponInformation;
        
        // Only an exactly empty string hides the flavour text object; the quoted text is written
        // to the field either way.
        var hasFlavourText = information.FlavourText != string.Empty;
        flavourTextField.text = string.Format("'{0}'", information.FlavourText);
        flavourTextObject.SetActive(hasFlavourText);
        #endregion

        // Do not show DPS if not repaired
        if (!weapon.IsRepaired)
        {
            // Unrepaired weapons show placeholders instead of damage, and they also get no bullet
            // multiplier and no mod rows.
            weaponDamagePerSecond.text = "???";
        }
        else
        {
            // The multiplier appears only for more than one bullet; for example, 6 pellets shows
            // x6 beside the rounded damage.
            weaponDamagePerSecond.text = Rounding.RoundNumberToString(dps);

            if (bullets > 1)
            {
                bulletMultiplier.text = "x" + bullets;
            }
        }
        
        // Get the rarity information
        rarityIconFieldField.sprite = weapon.BuildInformation.WeaponType.Rarity.RarityIcon;
        rarityIconFieldField.color = weapon.BuildInformation.WeaponType.Rarity.Color;

        // Activate various buttons
        brokenBadge.SetActive(!weapon.IsRepaired && !isAtMerchantScreen && panelExpanded);
        swapButton.SetActive(weapon.IsRepaired && !isAtMerchantScreen && panelExpanded);
        repairButton.SetActive(!weapon.IsRepaired && !isAtMerchantScreen && panelExpanded);
        repairMessage.SetActive(!weapon.IsRepaired && !isAtMerchantScreen && panelExpanded);
        // Selling also requires the weapon to be unequipped and accepted by the scrapper's
        // CanWeaponBeSold check.
        sellObject.SetActive(!weapon.IsEquipped && !isAtMerchantScreen && panelExpanded && weaponScrapper.CanWeaponBeSold(weapon));
        purchaseButton.SetActive(isAtMerchantScreen);
        healButton.SetActive(!isAtMerchantScreen && !panelExpanded && weapon.IsEquipped);
        baseStatsSpacer.SetActive(weapon.IsRepaired);

        // Repair cost
        repairCost.text = weapon.RepairCost.ToString();

        // Old mod rows are cleared before new ones are added, so rows from a previously shown
        // weapon never pile up.
        RemoveMods();

        // Do not show modifications if not repaired
        if (weapon.IsRepaired)
        {
            var mods = weapon.BuildInformation.ModSpecifications;
            if (mods.Length > 0) // Only add these panels if there actually are mods to display
            {
                foreach (var mod in mods) // Then add the actual mods
                {
                    // Mods without a factory are skipped entirely.
                    var factory = mod.ModFactory;
                    if (factory == null)
                        continue;

                    if (factory != null)
                    {
                        // Stat-modifier mods are also filtered against modTypesToIgnore; any mod
                        // flagged NotShownInStats is skipped regardless of its type.
                        if (factory is WeaponStatsModifierFactory stats)
                        {
                            if (modTypesToIgnore.Contains(stats.Buff))
                                continue;

                            if (mod.ModFactory.NotShownInStats)
                                continue;
                        }
                        else
                        {
                            if (mod.ModFactory.NotShownInStats)
                                continue;
                        }
                    }

                    // The container is enabled only once a mod passes filtering, so it stays
                    // hidden when every mod is skipped.
                    modificationsObject.SetActive(true);
                    var go = Instantiate(modificationPrefab, Vector3.zero, Quaternion.identity, modificationsContent);
                    // Bonus mods use the bonus number colour inside the description and the bonus
                    // text colour on the label.
                    var text = mod.ModFactory.ModDescription(mod.ModInputs, mod.IsBonusMod ? bonusModificationNumberColor : modificationNumberColor);
                    var textDisplay = go.GetComponentInChildren<TextMeshProUGUI>();
                    textDisplay.color = mod.IsBonusMod ? bonusModificationTextColor : modificationTextColor;
                    textDisplay.text = text.ToUpper();
                }
            }
        }

        if(tempCharacter != null)
        {
            // Removes the temporary character stats that were layered onto the inspection instance
            // above.
            weapon.InspectionInstance.UnassignCharacterStats(tempCharacter);
        }
    }

    /// <summary>
    /// Get the amount of bullets a weapon has.
    /// </summary>
    /// <param name="weapon">The weapon to poll bullet count from</param>
    /// <returns>The amount of bullets the weapon has</returns>
    int GetBulletCount(WeaponInstance weapon)
    {
        // A weapon with no bullet prefab, or whose prefab has no ShotgunBullet, counts as firing
        // one bullet.
        var bulletPrefab = weapon.WeaponType.WeaponInformation.BulletPrefab;

        if(bulletPrefab == null)
        {
            return 1;
        }

        var shotgunCheck = bulletPrefab.GetComponent<ShotgunBullet>();

        if (bulletPrefab == null || shotgunCheck == null)
        {
            return 1;
        }

        // Returns the shotgun's bullet count plus the summed BulletModifierCount buff, truncated
        // to int; for example, 5 bullets with a buff sum of 2 gives 7.
        return (int)(shotgunCheck.NumberOfBullets + 1 * weapon.BuffAccounting.ReadBuffSum((int)WeaponBuffs.BulletModifierCount));
    }

    #region Modifications - Creating and removing

    /// <summary>
    /// Remove all of the appended transforms on the modification content.
    /// </summary>
    void RemoveMods()
    {
        // Hides the container; ApplyWeapon turns it back on when it adds a row.
        modificationsObject.SetActive(false);

        // Destroy children
        foreach (Transform child in modificationsContent)
        {
            // Unity defers Destroy to the end of the frame, so these children still exist while
            // the new rows are being added.
            Destroy(child.gameObject);
        }
    }

    #endregion
}
