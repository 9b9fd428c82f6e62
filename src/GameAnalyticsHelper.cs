// Stand-in for the game's GameAnalytics wrapper: records the resource events it is given in a public list (plain stand-in).
using System.Collections.Generic;
using UnityEngine;

public static partial class GameAnalyticsHelper
{
    public sealed class ResourceEvent
    {
        public string Currency;
        public float Amount;
        public string ItemType;
        public string ItemId;
    }

    public static readonly List<ResourceEvent> Events = new List<ResourceEvent>();

    static GameAnalyticsHelper()
    {
        EngineLoop.ResetHooks += () =>
        {
            Events.Clear();
            ItemType = null;
            ItemId = null;
        };
    }

    // Item type and id of the next reward that is redeemed.
    public static string ItemType { get; set; }

    public static string ItemId { get; set; }

    public static void Resource(GAResourceFlowType flowType, string currency, float amount, string itemType, string itemId)
    {
        Events.Add(new ResourceEvent { Currency = currency, Amount = amount, ItemType = itemType, ItemId = itemId });
    }
}
