/*
 * A paged grid panel for choosing an unequipped weapon for a character. Opening records the
 * character and builds pages that start with an empty sell slot. Populating spawns weapon icons
 * and wires gamepad navigation to the active sell-all button. Selecting repairs a damaged weapon,
 * or else swaps it onto the character and closes the panel. Closing clears the scrapper,
 * rehighlights the character portrait and forgets the character.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using DG.Tweening;
using UnityEngine;
using UnityEngine.Serialization;
using UnityEngine.UI;

public class WeaponInventoryPanel : AbstractGridInventoryPanel
{
	[SerializeField] Inventory inventory;

	[SerializeField] GameObject sellButtonContainer;
	[SerializeField] GameObject ribbonObject;

	[SerializeField] NewItemBadge newItemBadge;
	CharacterBehaviour selectingCharacterBehaviour;

	GUIStateManager guiStateManager;
	WeaponScrapper weaponScrapper;

	CharacterPanel characterPanel;
	WeaponRepairer weaponRepairer;

	[SerializeField] Button[] sellAllButtons;
	Tween sellButtonSetupTween;

	// search the selecting character in the portraits
	CharacterPortrait selectingCharacterPortrait {
		get {
			return characterPanel.SpawnedItems.Select(t => t as CharacterPortrait).FirstOrDefault(t => t.CharacterReference == selectingCharacterBehaviour);
		}
	}

	public override void GetInfoBubble()
	{
		InfoBubble = GameObjectSingleton<SingletonLookup>.Instance.InstanceOfType<CharacterInfoBubble>();
	}

	protected override void Awake()
	{
		base.Awake();
		
		weaponScrapper = GameObjectSingleton<SingletonLookup>.Instance.InstanceOfType<WeaponScrapper>();
		weaponRepairer = GameObjectSingleton<SingletonLookup>.Instance.InstanceOfType<WeaponRepairer>();
		
		characterPanel = GameObjectSingleton<SingletonLookup>.Instance.InstanceOfType<CharacterPanel>();

	}

	protected override void Start()
	{
		base.Start();

		guiStateManager = GameObjectSingleton<GUIStateManager>.Instance;
		guiStateManager.OnStateChange += OnStateChange;

		// The panel starts collapsed with no animation.
		ClosePanel(instant: true);
	}

	void OnDestroy()
	{
		if (guiStateManager != null)
		{
			guiStateManager.OnStateChange -= OnStateChange;
		}
	}

	/// <summary>
	/// Any GUI state other than Base closes the panel with animation.
	/// </summary>
	void OnStateChange(GUIState state)
	{
		// states not base
		if(state != GUIState.Base)
		{
			ClosePanel(false);
		}
	}

	public void OpenPanelForCharacter(CharacterPortrait character, bool forceRefresh = true)
	{
		// The character is recorded before the early return, so a call on an open panel still
		// retargets which character gets the weapon.
		selectingCharacterBehaviour = character.CharacterReference;
		
		// dont open if already open
		if (IsExpanded && !forceRefresh)
		{
			return;
		}

		// Only weapons not yet equipped are offered.
		IEquipable[] items = inventory.EquipablesInInventory.Where(t => !t.IsEquipped).ToArray();
		GeneratePagesData(items);

		
		pageIndex = 0;
		ribbonObject.SetActive(true);
		DisplayCurrentPage();
	}


	protected override void GeneratePagesData(IEquipable[] items)
	{

		// Example: collums 2 and maxRows 3 give 6 places per page, and on the first page one of
		// them is the leading null sell slot.
		int maxPlaceCount = collums * maxRows;

		// one slot is for sell zone
		List<IEquipable> itemsList = new List<IEquipable>() { null };

		List<IEquipable> availableItems = InventoryWeapon.OrderedWeapons(items.OfType<InventoryWeapon>()).Select(w => w as IEquipable).ToList();
		itemsList.AddRange(availableItems);

		pages = itemsList.SplitList(maxPlaceCount);

		// Page navigation is shown only when there is more than one page.
		navigationButtons.SetActive(pages.Count > 1);
	}

	/// <inherited />
	public override void PopulateWithItems()
	{
		List<IEquipable> curentPage = pages[pageIndex];

		foreach (var item in curentPage)
		{

			// The null sell slot becomes a representation with a null weapon, and the calls below
			// receive null too.
			InventoryWeapon weapon = item as InventoryWeapon;
			InventoryWeaponRepresentation newItemObject = Instantiate(itemPrefab, Vector3.zero, Quaternion.identity, content) as InventoryWeaponRepresentation;
			newItemObject.ApplyWeapon(weapon);
			newItemObject.SetAsNew(newItemBadge.NewItems.Contains(weapon));
			spawnedItems.Add(newItemObject);
		}

		// since our arangement is two by two we need extra effort
		SetupUnityNavigation();
		SetupSellButtonNavigation();
	}

	void SetupSellButtonNavigation()
	{
		// Killing the previous tween keeps an earlier page's wiring from running after a newer
		// one.
		sellButtonSetupTween?.Kill();
		// need a delay so other panels dont override the selection
		sellButtonSetupTween = DOVirtual.DelayedCall(0.05f, () =>
		{
			Button activeSellAllButton = sellAllButtons.FirstOrDefault(t => t.gameObject.activeSelf);
			if (activeSellAllButton != null)
			{
				// every other one faces the sell / move button
				for (int i = 0; i < spawnedItems.Count; i++)
				{
					// Even indices 0, 2, 4… are the left column of the two-wide grid; their left
					// navigation points to the visible sell-all button.
					if (i % 2 != 1)
					{
						AbstractSelectableIcon item = spawnedItems[i];
						Navigation nav = item.MyButton.navigation;
						nav.selectOnLeft = activeSellAllButton;
						item.MyButton.navigation = nav;
					}
				}
			}

			foreach (Button sellButton in sellAllButtons)
			{
				Navigation nav = sellButton.navigation;
				// Every sell-all button navigates right to the first spawned item.
				nav.selectOnRight = spawnedItems[0].MyButton;
				sellButton.navigation = nav;
			}
		}, false);
	}

	public override void DisplayBubbleForHighlightedItem()
	{
		InventoryWeaponRepresentation weapon = highlightedItem as InventoryWeaponRepresentation;

		CharacterInfoBubble characterInforBubble = InfoBubble as CharacterInfoBubble;

		// The bubble compares the highlighted weapon with the weapon the selecting character
		// currently has equipped.
		characterInforBubble.SetTarget(weapon.bubbleAnchorPoint.position);
		characterInforBubble.SetCachedInformation(weapon.Weapon);
		characterInforBubble.SetCachedWeaponComparison(selectingCharacterPortrait.EquippedWeapon);
	}

	/// <inherited />
	public override void SelectItem(AbstractSelectableIcon item)
	{
		highlightedItem = item;
		InventoryWeaponRepresentation weapon = highlightedItem as InventoryWeaponRepresentation;

		// An unrepaired weapon starts a repair instead of being equipped, and the panel stays
		// open.
		if (weapon.Weapon != null && !weapon.Weapon.IsRepaired)
		{
			TryToRepairSelection();
			return;
		}

		// The current weapon is detached before the new one is assigned; choosing the null sell
		// slot only detaches.
		CharacterPortrait characterBox = selectingCharacterPortrait;
		characterBox.EquippedWeapon?.Detach();
		weapon.Weapon?.Assign(characterBox.CharacterReference);
		characterBox.UpdateWeapon();

		base.SelectItem(item);

		ClosePanel(instant: false);
	}

	protected override void AnimatePanel(bool expand, Ease ease, float duration, Action callback)
	{
		base.AnimatePanel(expand, ease, duration, callback);

		// The sell button container appears and disappears with the panel's expansion.
		sellButtonContainer.SetActive(expand);
	}

	public override void ClosePanel(bool instant = false)
	{
		base.ClosePanel(instant);

		sellButtonSetupTween?.Kill();

		weaponScrapper.ClearItem();
		SetPanelExpanded(false, instant);

		// need to rehighlight character box for controller
		CharacterPortrait selectingCharacterRef = selectingCharacterPortrait;

		if (selectingCharacterRef != null)
		{
			// The 0.1-second delay lets the close settle before the controller focus returns to
			// the character.
			DOVirtual.DelayedCall(0.1f, () => {
				characterPanel.ReHighlightCharacter(selectingCharacterRef);
			});
		}
		

		selectingCharacterBehaviour = null;
		ribbonObject.SetActive(false);
	}

	public void TryToRepairSelection()
	{
		// Does nothing when no item is highlighted; otherwise only an unrepaired weapon is sent to
		// the repairer.
		if(highlightedItem != null)
		{
			InventoryWeaponRepresentation weapon = highlightedItem as InventoryWeaponRepresentation;

			if (!weapon.Weapon.IsRepaired)
			{
				weaponRepairer.RepairWeapon(weapon);
			}

			return;
		}
	}

	public override void HighlightItem(AbstractSelectableIcon item)
	{
		base.HighlightItem(item);
		InventoryWeaponRepresentation weapon = item as InventoryWeaponRepresentation;
		// remove item from new items list
		newItemBadge.RemoveItem(weapon.Weapon);
		weapon.SetAsNew(false);
	}

	// used when repairing weapon
	public void RefreshInventory()
	{
		// just reopen
		CharacterPortrait characterRef = selectingCharacterPortrait;
		ClosePanel();
		OpenPanelForCharacter(characterRef, forceRefresh: true);
	}
}
