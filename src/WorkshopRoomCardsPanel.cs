/*
 * A card choice panel for buying one room from a given set. Cards are spawned sorted by tool cost
 * and staggered in, and the first card is highlighted after twice the initial delay. Selecting a
 * card either shows an insufficient-currency popup and keeps the panel open, or deducts the full
 * cost, passes the room to the callback once and closes the panel.
 */
using System;
using System.Linq;
using DG.Tweening;
using UnityEngine;

public class WorkshopRoomCardsPanel : AbstractCardChoicePanel
{
    private RoomManager roomManager;
    private RoomDefinition[] rooms;
    private Action<RoomDefinition> cachedCallback;
    private Tween selectionTween;

    protected override void Start()
    {
        base.Start();
        GameObjectSingleton<SingletonLookup>.Instance.InstanceOfType<WorkshopRoomCardsPanel>();
        roomManager = GameObjectSingleton<SingletonLookup>.Instance.InstanceOfType<RoomManager>();
        ClosePanel(instant: true);
    }

    public void ShowRoomSelection(RoomDefinition[] _rooms, Action<RoomDefinition> confirmCallback)
    {
        cachedCallback = confirmCallback;
        rooms = _rooms;
        OpenPanel();
        DisplayCards();
        selectionTween = DOVirtual.DelayedCall(initialCardDelay * 2f, delegate
        {
            DefferedTryHighlightItem(0, playSound: true);
        });
    }

    protected override void SetUpCachedCards()
    {
        int i = 0;
        _ = roomManager.NextRoomTier;
        // OrderBy is stable, so rooms with equal tool cost keep their given order; costs of 5, 2,
        // 5 spawn as 2, 5, 5.
        foreach (RoomDefinition room in rooms.OrderBy((RoomDefinition t) => t.Cost.Cost.Tools).ToArray())
        {
            GameBalance.GameEconomyAmount cost = room.Cost.Cost;
            RoomCard roomCard = UnityEngine.Object.Instantiate(itemPrefab, UnityEngine.Vector3.zero, UnityEngine.Quaternion.identity, content) as RoomCard;
            roomCard.SetRoom(room, cost);
            roomCard.SetupAnimation(initialCardDelay + delayPerCard * (float)i);
            spawnedItems.Add(roomCard);
            i++;
        }
    }

    public override void SelectItem(AbstractSelectableIcon item)
    {
        RoomCard roomCard = item as RoomCard;
        GameBalance.GameEconomyAmount cost = roomCard.Cost;
        GameBalance balance = GameBalance.Instance;
        // All three currencies must cover the cost; a single shortfall blocks the purchase and
        // nothing is deducted.
        if (!balance.SufficientTools(cost) || !balance.SufficientFunds(cost) || !balance.SufficientFood(cost))
        {
            Popup popup = Popup.Instance;
            popup.SetText("interface/insufficient_currency", "", "", Popup.defaultCloseMessage, useLocalization: true);
            popup.ShowPrompt();
        }
        else
        {
            // The cost is paid before the callback runs, and the callback is then cleared so it is
            // invoked at most once per ShowRoomSelection.
            GameBalance.Instance.ReduceAmount(cost);
            cachedCallback?.Invoke(roomCard.Definition);
            cachedCallback = null;
            ClosePanel();
        }
    }

    public override void HandleCancelButton()
    {
        ClosePanel();
    }

    public override void ClosePanel(bool instant = false)
    {
        base.ClosePanel(instant);
        selectionTween?.Kill();
    }
}
