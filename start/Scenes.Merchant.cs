using System.Linq;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;
using Object = UnityEngine.Object;

namespace Start
{
    public static partial class Scenes
    {
        // The merchant: a vending machine on the map; once a survivor has worked it, its shop panel
        // opens with the game paused, listing the machine's stock with prices; a click on an item
        // buys it when the squad's parts cover the price. The weapon bubble asks the shop whether it
        // is open.
        static partial void GameMerchant(GameObject camera, RectTransform canvas)
        {
            var tween = PanelTween(0.3f, 0.2f, Ease.OutBack, Ease.InBack);

            var rect = UI("Merchant Panel", canvas, new Vector2(600f, 800f));
            var content = UI("Stock", rect, Vector2.zero);
            var cancel = Button("Cancel", rect);
            var panel = rect.gameObject.AddComponent<MerchantPanel>()
                .Set("tweenSetting", tween)
                .Set("ignoreTimeScale", true)
                .Set("canvasGroup", rect.gameObject.AddComponent<CanvasGroup>())
                .Set("itemPrefab", MerchantItemPrefab())
                .Set("content", content)
                .Set("cancelButton", cancel)
                .Set("pointer", WeaponPointer("Merchant Pointer", rect))
                .Set("verticalLayout", content.gameObject.AddComponent<VerticalLayoutGroup>())
                .Set("switchSpacing", 10f);
            cancel.onClick.AddListener(panel.HandleCancelButton);
            var shop = new GameObject("Merchant Shop").AddComponent<MerchantShop>().Set("panel", panel).Set("weaponInventory", WeaponInventory());

            LootPlaceOnMap(VendingMachinePrefab(), new Vector2(0f, -6f));
            shop.ItemPurchased += item => Debug.Log($"Bought for {item.price} parts: {GameBalance.Instance.PartsBalance.Amount + GameBalance.Instance.TemporaryBalance.Parts} parts left");
            shop.PurchaseFailed += item => Debug.Log($"Not enough parts for an item of {item.price} parts");
        }

        // What the player does at the vending machine near the truck: sends a survivor to work it,
        // tries to buy the cheapest item in the shop, and leaves.
        public static void PlayMerchant()
        {
            var machine = Object.FindObjectOfType<VendingMachine>();
            var panel = Object.FindObjectOfType<MerchantPanel>(true);
            var group = panel.GetComponent<CanvasGroup>();
            ClickLoot(machine.transform.position);
            EngineLoop.RunUntil(() => panel.IsExpanded && group.interactable, 30f);
            Debug.Log("Vending machine's shop: " + string.Join(", ", panel.SpawnedItems.Cast<MerchantItemButton>()
                .Select(b => $"{((TMPro.TextMeshProUGUI)Fields.Get(b, "nameField")).text} for {((TMPro.TextMeshProUGUI)Fields.Get(b, "costField")).text} parts")));
            Click(panel.SpawnedItems.OrderBy(i => ((MerchantItemButton)i).AssignedItem.price).First().MyButton);
            EngineLoop.Run(0.5f);
            Click(panel.CancelButton);
            EngineLoop.Run(0.5f);
        }

        // A vending machine on the map, or one a building holds, selling for parts.
        public static VendingMachine VendingMachinePrefab(Transform building = null)
        {
            return Lootable<VendingMachine>("Vending Machine", 2f, new Vector2(1f, 2f), building)
                .Set("shopItems", ShopItems())
                .Set("currency", VendingMachine.CurrencyType.Scrap);
        }

        // The vending machines' shared offer: weapons of the three loot rarities, base items and
        // powers the squad doesn't own yet, food and tools.
        public static ShopItemsDefinition ShopItems()
        {
            return ProjectAsset<ShopItemsDefinition>("Shop Items", shop => shop
                .Set("itemInventory", BaseItemInventory())
                .Set("itemList", BaseItems())
                .Set("powerInventory", PowerInventory())
                .Set("powerList", SpecialPowers())
                .Set("weaponLists", LootWeaponLists()));
        }

        // A stock entry: name, kind, picture, the price in the shop's currency, the sold overlay.
        private static MerchantItemButton MerchantItemPrefab()
        {
            var root = (RectTransform)EngineLoop.NewPrefab("Merchant Item", typeof(RectTransform)).transform;
            root.sizeDelta = new Vector2(560f, 100f);
            Button("Button", root);
            var cost = UI("Cost", root, Vector2.zero);
            var threat = UI("Threat Cost", root, Vector2.zero);
            var food = UI("Food Cost", root, Vector2.zero);
            var item = root.gameObject.AddComponent<MerchantItemButton>()
                .Set("nameField", Text("Name", root))
                .Set("itemTypeField", Text("Type", root))
                .Set("backgroundField", WeaponImage("Background", root))
                .Set("itemBackgroundField", WeaponImage("Item Background", root))
                .Set("itemField", WeaponImage("Item", root))
                .Set("costField", Text("Cost Text", cost))
                .Set("costObject", cost.gameObject)
                .Set("threatCostField", Text("Threat Cost Text", threat))
                .Set("threatCostObject", threat.gameObject)
                .Set("foodCostField", Text("Food Cost Text", food))
                .Set("foodCostObject", food.gameObject)
                .Set("weaponRarityIcon", WeaponImage("Rarity", root))
                .Set("foodMultipleField", Text("Amount", root))
                .Set("soldOverlay", UI("Sold", root, Vector2.zero).gameObject.AddComponent<CanvasGroup>())
                .Set("availableLight", WeaponImage("Light", root))
                .Set("soldLightSprite", RunBlankSprite())
                .Set("soldFadeDuration", 0.3f);
            item.pointingPivot = UI("Pointer Pivot", root, Vector2.zero);
            return item;
        }

        // The weapons loot and shops offer, by rarity; the custom workshop weapons are not among them.
        private static AbstractScriptableObjectList[] LootWeaponLists()
        {
            return new[] { "Common", "Uncommon", "Rare" }
                .Select(r => (AbstractScriptableObjectList)ProjectAsset<WeaponRarityFilter>(r + " Weapons", f => f.Set("input", WeaponWhitelist()).Set("rarityToSearch", WeaponRarity(r))))
                .ToArray();
        }
    }
}
