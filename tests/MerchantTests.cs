/*
 * Exercises the vending machine shop. A survivor sent to the machine opens the MerchantPanel,
 * which stops time and lists its stock with prices. Buying takes parts, puts a weapon into the
 * inventory and hides the bought entry. The stock remembers what was sold when the shop is
 * reopened. OpenShop is the shared way in, and Field reads private fields by name.
 */
using System.Linq;
using TMPro;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    public class MerchantTests : EngineTest
    {
        [Fact]
        public void TheVendingMachinesShopListsItsStockWithPricesAndSellsForParts()
        {
            LootingTests.OnTheMap();
            // 200 banked parts are enough for any item the first test buys.
            GameBalance.Instance.PartsBalance.AddAmount(200f);
            var panel = OpenShop();
            Assert.Equal(0f, Time.timeScale);
            var items = panel.SpawnedItems.Cast<MerchantItemButton>().ToArray();
            // The machine lists five items, each with its price as text and a non-empty name.
            Assert.Equal(5, items.Length);
            Assert.All(items, i => Assert.Equal(i.AssignedItem.price.ToString(), Field<TextMeshProUGUI>(i, "costField").text));
            Assert.All(items, i => Assert.NotEqual("", Field<TextMeshProUGUI>(i, "nameField").text));
            var item = items.First(i => i.AssignedItem.sellable is InventoryWeapon);
            var inventory = Start.Scenes.WeaponInventory();

            Start.Scenes.Click(item.MyButton);
            EngineLoop.Run(0.5f);
            // The price comes off the banked parts: an item of 50 leaves 150.
            Assert.Equal(200f - item.AssignedItem.price, GameBalance.Instance.PartsBalance.Amount);
            Assert.Contains((InventoryWeapon)item.AssignedItem.sellable, inventory.EquipablesInInventory);
            // A bought item's button is hidden.
            Assert.False(item.MyButton.gameObject.activeSelf);

            Start.Scenes.Click(panel.CancelButton);
            EngineLoop.Run(0.5f);
            Assert.False(panel.IsExpanded);
            // Closing the shop restores normal time.
            Assert.Equal(1f, Time.timeScale);
            Assert.Empty(EngineLoop.Errors);
        }

        // Without the parts nothing changes; parts the squad carries count, and are taken from the
        // loot sacks once the banked ones run out. The machine keeps its stock and what was sold.
        [Theory]
        [InlineData(10, 0, false)]
        [InlineData(10, 200, true)]
        public void AnItemIsBoughtOnlyWithTheBankedAndCarriedPartsItCosts(int banked, int carried, bool bought)
        {
            LootingTests.OnTheMap();
            LootingTests.WithoutKillDrops();
            GameBalance.Instance.PartsBalance.AddAmount(banked);
            GameBalance.Instance.TemporaryBalance = new GameBalance.GameEconomyAmount { Parts = carried };
            var panel = OpenShop();
            // The test buys the priciest item.
            var item = panel.SpawnedItems.Cast<MerchantItemButton>().OrderByDescending(i => i.AssignedItem.price).First();
            var price = item.AssignedItem.price;
            var stock = item.AssignedItem;

            Start.Scenes.Click(item.MyButton);
            EngineLoop.Run(0.5f);
            Assert.Equal(bought, item.HasBeenPurchased);
            // A purchase empties the banked parts first, and the carried parts pay the rest. With
            // 10 banked, 200 carried and a price of 60, 150 carried parts remain.
            Assert.Equal(bought ? 0 : banked, GameBalance.Instance.PartsBalance.Amount);
            Assert.Equal(bought ? carried + banked - price : carried, GameBalance.Instance.TemporaryBalance.Parts);

            Start.Scenes.Click(panel.CancelButton);
            EngineLoop.Run(0.5f);
            panel = OpenShop();
            // The same stock entry is found again after reopening, and it keeps its purchased
            // state.
            var again = panel.SpawnedItems.Cast<MerchantItemButton>().Single(i => i.AssignedItem == stock);
            Assert.Equal(bought, again.HasBeenPurchased);
            Assert.Empty(EngineLoop.Errors);
        }

        // A survivor sent to the vending machine works it until its shop opens.
        private static MerchantPanel OpenShop()
        {
            var panel = Find<MerchantPanel>();
            var group = panel.GetComponent<CanvasGroup>();
            Start.Scenes.ClickLoot(Find<VendingMachine>().transform.position);
            // The shop counts as open only once the panel is expanded and accepts input.
            EngineLoop.RunUntil(() => panel.IsExpanded && group.interactable, 30f);
            Assert.True(group.interactable);
            return panel;
        }

        private static T Field<T>(object target, string name)
        {
            return (T)Start.Fields.Get(target, name);
        }
    }
}
