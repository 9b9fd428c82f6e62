/*
 * Listens to an inventory asset and, with a percentage chance, marks each newly added
 * BaseItemDefinition as upgraded and shows a bar feedback icon. The chance can be raised at
 * runtime through AddChance.
 */
using UnityEngine;

public class ItemUpgrader : MonoBehaviour
{
    [SerializeField]
    private float chance;

    [SerializeField]
    private Inventory itemInventory;

    [SerializeField]
    private BaseItemDefinition itemRef;

    [SerializeField]
    private float feedbackShowTime;

    private ItemFeedbackManager itemFeedbackManager;

    void Start()
    {
        // Unsubscribed in OnDestroy so that the inventory asset stops calling back into this
        // component.
        itemInventory.ItemAdded += OnItemAdded;
    }
    private void OnDestroy() 
    {
        if(itemInventory != null)
        {
            itemInventory.ItemAdded -= OnItemAdded;
        }
    }

    public void AddChance(float add)
    {
        chance += add;
    }

    private void OnItemAdded(IEquipable item, bool systemAdd)
    {
        //check if this item is a basic item
        var def = item as BaseItemDefinition;
        if(def == null)
        {
            return;
        }

        //roll the dice and upgrade with a chance
        var roll = UnityEngine.Random.Range(1,100);
        if(roll <= chance)
        {
            def.IsUpgraded = true;
            // The feedback manager is looked up on the first upgrade and cached after that.
            if(itemFeedbackManager == null)
            {
                itemFeedbackManager = GameObjectSingleton<SingletonLookup>.Instance.InstanceOfType<ItemFeedbackManager>();
            }
            if(itemFeedbackManager != null)
            {
                // Shows this component's own itemRef icon, not the icon of the item that was
                // upgraded.
                itemFeedbackManager.PlaceBarFeedback(itemRef.Icon, feedbackShowTime);
            }
        }
    }
}
