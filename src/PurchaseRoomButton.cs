/*
 * Button that starts room selection through the RoomManager found in the singleton lookup. It
 * hides itself once every slot of the assigned slot manager has equipped content, checking on
 * enable and after each purchase attempt.
 */
using System.Linq;
using UnityEngine;

public class PurchaseRoomButton : MonoBehaviour
{
    [SerializeField] private RoomSlotManager slotManager;

    private void OnEnable()
    {
        CheckIfAllPurchased();
    }

    public void TryToPurchase()
    {
        GameObjectSingleton<SingletonLookup>.Instance.InstanceOfType<RoomManager>().StartRoomSelection();
        CheckIfAllPurchased();
    }

    private void CheckIfAllPurchased()
    {
        if (slotManager.Slots.All(t => t.EquippedContent != null))
        {
            gameObject.SetActive(false);
        }
    }
}
