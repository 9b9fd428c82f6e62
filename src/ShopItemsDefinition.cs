/*
 * Asset that draws a shuffled set of shop offers from configured weapon, power and item lists,
 * plus generated food and tool packages. DrawShopItems stores the random generator in a field that
 * every draw helper reads. It keeps the list being built in tempItems so that power and item draws
 * can avoid repeats. Powers and items fall back to a weapon when none are left, and an empty
 * weapon pool yields null, which the final pass replaces.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Random = RandomNumberGeneration.Random;

[CreateAssetMenu(menuName = "RA/Shop/Items")]
public class ShopItemsDefinition : ScriptableObject
{
    /// <summary>
    /// Food package priced from its amount: with amount 3 it costs 30, with threat price 1 and food
    /// price 3.
    /// </summary>
    public class FoodMerchantProxy : IMerchantSellable
    {
        public static string Name => Loca.Get("interface/food_package");

        public static string TypeName => Loca.Get("interface/type_food");

        public int amount;

        public int PriceToPurchase => 10 * amount;

        public int ThreatPriceToPurchase => 1;

        public int FoodPriceToPurchase => amount;
    }

    /// <summary>
    /// Tool package priced at 8 per unit with a fixed threat price of 2: with amount 6 it costs 48,
    /// with food price 6.
    /// </summary>
    public class ToolMerchantProxy : IMerchantSellable
    {
        public static string Name => Loca.Get("interface/tool_package");

        public static string TypeName => Loca.Get("interface/tools_heading");

        public int amount;

        public int PriceToPurchase => 8 * amount;

        public int ThreatPriceToPurchase => 2;

        public int FoodPriceToPurchase => amount;
    }

    [SerializeField]
    private Inventory itemInventory;

    [SerializeField]
    private AbstractScriptableObjectList itemList;

    [SerializeField]
    private Inventory powerInventory;

    [SerializeField]
    private AbstractScriptableObjectList powerList;

    [SerializeField]
    private AbstractScriptableObjectList[] weaponLists;

    [SerializeField]
    private bool drawReduced;

    private Random randomGen;

    public Inventory ItemInventory => itemInventory;

    public Inventory PowerInventory => powerInventory;

    public bool DrawReduced
    {
        get
        {
            return drawReduced;
        }
        set
        {
            drawReduced = value;
        }
    }

    private List<object> tempItems = new List<object>();

    /// <summary>
    /// Normal mode returns one weapon, one power and one item plus extraItems random draws, so the
    /// default gives 5 entries. Reduced mode returns a single random draw. randomGen must be set
    /// here before any helper runs.
    /// </summary>
    public object[] DrawShopItems(Random random, bool canBuyFood, int extraItems = 2)
    {
        randomGen = random;
        if (!drawReduced)
        {
            tempItems = new List<object>
            {
                drawWeapon(),
                drawPower(),
                drawItem()
            };
            for (int i = 0; i < extraItems; i++)
            {
                tempItems.Add(drawRandom(canBuyFood));
            }
        }
        else
        {
            tempItems = new List<object> { drawRandom(canBuyFood) };
        }

        // Each null slot gets a second random draw, and tools if that draw is also null. drawTools
        // never returns null, so the returned array holds no nulls.
        for (int j = 0; j < tempItems.Count; j++)
        {
            if(tempItems[j] == null)
            {
                var o = drawRandom(canBuyFood);
                tempItems[j] = o == null ? (object) drawTools() : o;
            }
        }

        // OrderBy computes one random key per element, which shuffles the offers.
        tempItems = tempItems.OrderBy((object t) => randomGen.NextDouble()).ToList();
        return tempItems.ToArray();
    }

    private object drawRandom(bool canBuyFood)
    {
        // canBuyFood widens the roll by one value to take in case 4, food. Any value outside the
        // listed cases falls back to a weapon.
        switch (canBuyFood ? randomGen.Next(0, 5) : randomGen.Next(0, 4))
        {
            case 0:
                return drawPower();
            case 1:
                return drawItem();
            case 2:
                return drawWeapon();
            case 3:
                return drawTools();
            case 4:
                return drawFood();
            default:
                return drawWeapon();
        }
    }

    private FoodMerchantProxy drawFood()
    {
        return new FoodMerchantProxy
        {
            amount = randomGen.Next(1, 5)
        };
    }

    private ToolMerchantProxy drawTools()
    {
        return new ToolMerchantProxy
        {
            amount = randomGen.Next(5, 10)
        };
    }

    private ScriptableObject drawPower()
    {
        // Candidates are listed powers that are not already owned and not in tempItems, as the
        // field stands when this runs. If none are left, a weapon is drawn instead.
        IEquipable[] candidates = powerList.Objects<IEquipable>().Except(powerInventory.EquipablesInInventory).Where(o => !tempItems.Contains(o as ScriptableObject)).ToArray();
        if (candidates.Length == 0)
        {
            return drawWeapon();
        }
        return candidates[randomGen.Next(0, candidates.Length)] as ScriptableObject;
    }

    private ScriptableObject drawItem()
    {
        IEquipable[] candidates = itemList.Objects<IEquipable>().Except(itemInventory.EquipablesInInventory).Where(o => !tempItems.Contains(o as ScriptableObject)).ToArray();
        if (candidates.Length == 0)
        {
            return drawWeapon();
        }
        return candidates[randomGen.Next(0, candidates.Length)] as ScriptableObject;
    }

    /// <summary>
    /// Pools every weapon list and picks one without excluding owned or already drawn weapons, so
    /// the same weapon can appear twice. An empty pool returns null.
    /// </summary>
    private ScriptableObject drawWeapon()
    {
        List<WeaponTypeSpecification> weapons = new List<WeaponTypeSpecification>();
        foreach (AbstractScriptableObjectList weaponList in weaponLists)
        {
            weapons.AddRange(weaponList.Objects<WeaponTypeSpecification>());
        }
        if (weapons.Count == 0)
        {
            return null;
        }
        return weapons[randomGen.Next(0, weapons.Count)];
    }
}
