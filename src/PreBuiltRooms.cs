/*
 * On activation, builds a configured number of random rooms, skipping blacklisted definitions, and
 * then marks a tool as found.
 */
using UnityEngine;
using Assets.Scripts.Daily;

public class PreBuiltRooms : AbstractDailyGameModifier
{
    [SerializeField] private int amountOfPrebuiltRooms = 3;
    
    [SerializeField] private FoundOneToolRatable foundToolRatable;
    [SerializeField] private RoomDefinition[] blacklistedRooms;

    public override void ActivateModifier()
    {
        var manager = FindObjectOfType<RoomManager>();
        
        int currentSeed = GameObjectSingleton<DailyModeController>.Instance.CurrentDailyModeInformation.seed;
        // Each room gets the daily seed plus its index; with seed 100 and three rooms, the builds
        // use 100, 101 and 102.
        for (var i = 0; i < amountOfPrebuiltRooms; i++)
        {
            manager.BuilRandomNextRoom(currentSeed + i, blacklistedRooms);
        }
        
        foundToolRatable.FoundTool();
    }

    public override void DisableModifier()
    {
    }
}
