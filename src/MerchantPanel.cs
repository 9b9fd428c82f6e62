/*
 * Shows a vending machine's stock as MerchantItemButtons and turns clicks into purchases through
 * MerchantShop. SetShopItems takes the machine and its stock and opens the panel; OpenPanel asks
 * PauseManager to pause, starts the vending music, rebuilds the buttons and, on a joystick,
 * selects the first unsold one. Buying with Threat currency marks every entry sold and locks the
 * cancel button until the threat info bubble has opened and closed again, then closes the panel
 * itself. Closing clears the stored stock reference so the same machine can be opened again.
 */
using System.Collections.Generic;
using System.Linq;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class MerchantPanel : AbstractFadingInventoryPanel
{
    private BaseItemInfoBubble baseItemInfoBubble;
    private List<MerchantItem> currentShopItems;

    [SerializeField]
    private MissionSelectionManager missionManager;

    private PauseManager pauseManager;

    [SerializeField]
    private MissionPointer pointer;

    private SpecialPowerInfoBubble powerInfoBubble;

    private CharacterInfoBubble weaponInfoBubble;

    private ZombieStrengthenInfoBubble threatBubble;

    /// <summary>
    /// Set after a Threat purchase; while true, HandleCancelButton does nothing.
    /// </summary>
    private bool disableCancelButton;

    /// <summary>
    /// Records that the threat bubble has opened since that purchase, so only a later close counts
    /// as the bubble being dismissed.
    /// </summary>
    private bool wasThreatDisplayOpen;

    [SerializeField]
    private VerticalLayoutGroup verticalLayout;

    [SerializeField]
    private float switchSpacing;

    /// <summary>
    /// Left empty; the bubbles are fetched in Awake and chosen per item in
    /// DisplayBubbleForHighlightedItem.
    /// </summary>
    public override void GetInfoBubble()
    {
    }

    protected override void Awake()
    {
        base.Awake();

        this.pauseManager = GameObjectSingleton<PauseManager>.Instance;

        this.weaponInfoBubble = GameObjectSingleton<SingletonLookup>.Instance.InstanceOfType<CharacterInfoBubble>();
        this.powerInfoBubble = GameObjectSingleton<SingletonLookup>.Instance.InstanceOfType<SpecialPowerInfoBubble>();
        this.baseItemInfoBubble = GameObjectSingleton<SingletonLookup>.Instance.InstanceOfType<BaseItemInfoBubble>();

        this.threatBubble = GameObjectSingleton<SingletonLookup>.Instance.InstanceOfType<ZombieStrengthenInfoBubble>();
    }

    protected override void Start()
    {
        base.Start();

        // Starts hidden; this also calls FinishVendingMachineMusic before any shop has been
        // opened.
        this.ClosePanel(false);
    }

    public override void OpenPanel()
    {
        base.OpenPanel();

        this.disableCancelButton = false;
        this.wasThreatDisplayOpen = false;

        MusicManager manager = GameObjectSingleton<SingletonLookup>.Instance.InstanceOfType<MusicManager>();

        if (manager != null)
        {
            manager.PlayVendingMachineMusic();
        }

        // Paired with RemovePauseRequest in HandleCancelButton and OnDestroy; ClosePanel does not
        // remove it.
        this.pauseManager.RequestPause(this);

        // Old buttons must go before PopulateWithItems adds new ones, otherwise the list would
        // hold the previous stock as well.
        this.CleanUpAllChildren();

        this.PopulateWithItems();

        this.TrySelectFirstAvailableItem();
    }

    public VendingMachine CurrentVendingMachine { get; set; }

    public void SetShopItems(VendingMachine vendingmachine)
    {
        // Compares list references, not contents: passing the same stock list again while it is
        // stored does not reopen or rebuild the panel. ClosePanel sets the field to null, so the
        // next call after closing goes through.
        if (this.currentShopItems == vendingmachine.CurrentStock) return;

        this.currentShopItems = vendingmachine.CurrentStock;
        this.CurrentVendingMachine = vendingmachine;

        this.OpenPanel();
    }

    public override void PopulateWithItems()
    {
        // currentShopItems must be set by SetShopItems first; each item gets one button, built in
        // stock order under content.
        foreach (MerchantItem item in this.currentShopItems)
        {
            var shopItem = Instantiate(this.itemPrefab, Vector3.zero, Quaternion.identity, this.content);

            // itemPrefab must carry a MerchantItemButton, or the cast gives null and ApplyObject
            // throws.
            var itemAsMerchantItem = shopItem as MerchantItemButton;

            itemAsMerchantItem.ApplyObject(item);

            this.spawnedItems.Add(shopItem);
        }

        this.SetupUnityNavigation();
        this.SetupButtonSkippers();
    }

    private void SetupButtonSkippers()
    {
        // Each spawned item contributes the first DeactivatedButtonSkipper found in its children,
        // or null, which is skipped.
        foreach (DeactivatedButtonSkipper skipper in this.spawnedItems.Select(icon => icon.GetComponentInChildren<DeactivatedButtonSkipper>()).ToArray<DeactivatedButtonSkipper>())
        {
            if (skipper != null)
            {
                skipper.Setup();
            }
        }
    }

    /// <summary>
    /// Only weapons, base items and special powers have a bubble; food and tool entries show
    /// nothing. Only the weapon bubble is set to flip.
    /// </summary>
    public override void DisplayBubbleForHighlightedItem()
    {
        MerchantItemButton button = this.highlightedItem as MerchantItemButton;
        MerchantItem item = button.AssignedItem;

        if (item.sellable is InventoryWeapon weapon)
        {
            this.weaponInfoBubble.SetTarget(button.bubbleAnchorPoint.position);
            this.weaponInfoBubble.SetCachedInformation(weapon);
            this.weaponInfoBubble.SetCachedFlip(true);
        }

        if (item.sellable is BaseItemDefinition definition)
        {
            this.baseItemInfoBubble.SetTarget(button.bubbleAnchorPoint.position);
            this.baseItemInfoBubble.SetCachedInformation(definition, false);
        }

        if (item.sellable is SpecialPowerDefinition powerDefinition)
        {
            this.powerInfoBubble.SetTarget(button.bubbleAnchorPoint.position);
            this.powerInfoBubble.SetCachedInformation(powerDefinition, false);
        }
    }

    /// <summary>
    /// Acts only with a joystick and an expanded panel, checked after a 0.05 second delay. It
    /// selects the first spawned button not yet bought; if every entry is sold, as after a Threat
    /// purchase, nothing is selected.
    /// </summary>
    private void TrySelectFirstAvailableItem()
    {
        DOVirtual.DelayedCall(0.05f, delegate
        {
            if (this.inputInformation.UsingJoystick && this.IsExpanded)
            {
                foreach (var item in this.spawnedItems)
                {
                    if (!(item as MerchantItemButton).HasBeenPurchased)
                    {
                        item.MyButton.Select();
                        break;
                    }
                }
            }
        });
    }

    public override void HighlightItem(AbstractSelectableIcon item)
    {
        MerchantItemButton button = item as MerchantItemButton;

        // Sold entries are never highlighted, so no bubble or pointer appears for them.
        if (button.HasBeenPurchased) return;

        base.HighlightItem(item);

        this.pointer.PointAt(button.pointingPivot);
    }

    public override void DeselectItem()
    {
        this.weaponInfoBubble.Hide();
        this.powerInfoBubble.Hide();
        this.baseItemInfoBubble.Hide();

        // Stops pointing at the highlighted entry's pivot if one exists, otherwise hides the
        // pointer outright; the base call runs last, while highlightedItem is still readable.
        if (this.highlightedItem != null)
        {
            this.pointer.StopPointingAt((this.highlightedItem as MerchantItemButton).pointingPivot);
        }
        else
        {
            this.pointer.Hide();
        }

        base.DeselectItem();
    }

    public override void ClosePanel(bool instant = false)
    {
        base.ClosePanel(instant);

        MusicManager manager = GameObjectSingleton<SingletonLookup>.Instance.InstanceOfType<MusicManager>();

        if (manager != null)
        {
            manager.FinishVendingMachineMusic();
        }

        this.SetPanelExpanded(false, instant);
        this.pointer.Hide();
        this.currentShopItems = null;
    }

    public override void HandleCancelButton()
    {
        // The Threat flow closes the panel itself through OnThreatBubbleStateChanged once the lock
        // has been lifted.
        if (this.disableCancelButton) return;

        this.pauseManager.RemovePauseRequest(this);

        this.ClosePanel();
    }

    private void OnDestroy()
    {
        this.pauseManager.RemovePauseRequest(this);

        if (this.threatBubble != null)
        {
            this.threatBubble.OnOpenStateChanged -= this.OnThreatBubbleStateChanged;
        }
    }

    /// <summary>
    /// MerchantShop.BuyItem receives a callback that runs on a completed purchase. It marks the
    /// entry sold; for Threat currency it also marks every entry sold, locks cancel and starts
    /// listening to the threat bubble. Finally it tries to move joystick selection to another
    /// unsold entry.
    /// </summary>
    public override void SelectItem(AbstractSelectableIcon item)
    {
        MerchantShop merchantShop = GameObjectSingleton<SingletonLookup>.Instance.InstanceOfType<MerchantShop>();

        MerchantItemButton itemAsMerchantItem = item as MerchantItemButton;

        merchantShop.BuyItem(itemAsMerchantItem.AssignedItem, delegate
        {
            itemAsMerchantItem.SetAsPurchased();

            if (merchantShop.CurrencyType == VendingMachine.CurrencyType.Threat)
            {
                foreach (var itemButton in this.GetComponentsInChildren<MerchantItemButton>())
                {
                    itemButton.SetAsPurchased();
                }

                this.disableCancelButton = true;
                this.threatBubble.OnOpenStateChanged += this.OnThreatBubbleStateChanged;
            }

            this.TrySelectFirstAvailableItem();
        });
    }

    /// <summary>
    /// Needs an open followed by a close: the first open sets the flag, and the next close while
    /// cancel is locked unsubscribes, clears both flags and closes the panel through
    /// HandleCancelButton, which also drops the pause request.
    /// </summary>
    private void OnThreatBubbleStateChanged(bool opened)
    {
        if (!this.wasThreatDisplayOpen && opened)
        {
            this.wasThreatDisplayOpen = true;
        }
        else if (this.wasThreatDisplayOpen && !opened && this.disableCancelButton)
        {
            this.threatBubble.OnOpenStateChanged -= this.OnThreatBubbleStateChanged;
            this.disableCancelButton = false;
            this.wasThreatDisplayOpen = false;
            this.HandleCancelButton();
        }
    }
}
