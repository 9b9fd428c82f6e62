/*
 * Builds and runs the final wave as a vertical chain of factory rooms. When a wave is prepared
 * with ActivateFinalWave set, it picks a starting room, several standard rooms and one final event
 * room in a run-seeded order, and forces their tiles onto the map. Once the wave starts, it pairs
 * the spawned rooms with the events and enters the first room; ProgressToNextRoom then closes each
 * room and opens the next. The wave counts as won once the index passes the last event.
 */
using Pathfinding;
using RandomNumberGeneration;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using static MapGeneration.TileMapGenerator;

public class FinalWaveController : GameObjectSingleton<FinalWaveController>
{
    [SerializeField] private MapPieceManager mapPieceManager;
    [SerializeField] private MapGeneration.TileMapGenSetting mapGenSetting;
    [SerializeField] private int mapWidth;
    [SerializeField] private int startingYPos;
    [SerializeField] private int standardRoomsAmount;
    [SerializeField] private AbstractFactoryEventRoom startingEvent;
    [SerializeField] private AbstractFactoryEventRoom[] standardEventRooms;
    [SerializeField] private AbstractFactoryEventRoom[] finalEventRooms;
    [SerializeField] private Animator nightAnimator;
    [Header("Spawners")]
    [SerializeField] private ProgressBasedZombieSpawner normalSpawner;
    [SerializeField] private ProgressBasedZombieSpawner specialSpawner;
    [SerializeField] private InitialZombieSpawner initialSpawner;
    protected override bool dontDestroyOnLoad => false;
    public float ProgressToFinalWave(int waveNum)
    {
        // Ratio of current to needed map pieces, e.g. 3 of 4 gives 0.75.
        return (float)mapPieceManager.CurrentPieces / (float)mapPieceManager.PiecesNeeded;
    }
    public bool FinalWaveActivated { get; set; }
    private AstarPath aStarPath;
    private List<FactoryRoom> roomInstances;
    private MissionBasedObjectiveSysten objectiveSystem;
    public event Action<bool> OnDoorKeyStateUpdated;
    public event Action<AbstractFactoryEventRoom> OnEventStarted;
    public event Action<AbstractFactoryEventRoom> OnEventCompleted;
    private bool hasDoorKey;
    /// <summary>
    /// Setting the same value again raises no event; OnDoorKeyStateUpdated fires only on an actual
    /// change.
    /// </summary>
    public bool HasADoorKey
    {
        get => hasDoorKey;
        set
        {
            if (value != hasDoorKey)
            {
                hasDoorKey = value;
                OnDoorKeyStateUpdated?.Invoke(hasDoorKey);
            }
        }
    }
    public bool DoorBeingUnlocked { get; set; }
    public int RoomIndex { get; private set; }
    private RAGameManager gameManager;
    public bool ActivateFinalWave = false;
    private void Awake()
    {
        gameManager = RAGameManager.FindInstance();
        gameManager.BeginPrepareWave += OnBeginPrepareWave;
        gameManager.WaveStarted += OnWaveStarted;
        gameManager.WaveWon += OnWaveWon;
        aStarPath = FindObjectOfType<AstarPath>();
        objectiveSystem = FindObjectOfType<MissionBasedObjectiveSysten>();
    }

    private void OnWaveWon(int waveNumber)
    {
        FinalWaveActivated = false;
    }

    protected override void OnDestroy()
    {
        if (gameManager != null)
        {
            gameManager.BeginPrepareWave -= OnBeginPrepareWave;
            gameManager.WaveStarted -= OnWaveStarted;
            gameManager.WaveWon -= OnWaveWon;
        }
        if (chosenEvents != null)
        {
            foreach (var item in chosenEvents)
            {
                item.DoUnsubscribing();
            }
        }
    }

    private void OnWaveStarted(int waveNumber)
    {
        if (FinalWaveActivated)
        {
            FindInstances();
        }
    }

    private void OnBeginPrepareWave(int waveNumber)
    {
        // Cleared on every preparation, so a final wave stays active only for the wave that
        // prepared it.
        FinalWaveActivated = false;
        if (ActivateFinalWave)
        {
            PrepareFinalWave();
        }
    }
    List<AbstractFactoryEventRoom> chosenEvents;
    private void PrepareFinalWave()
    {
        DoorBeingUnlocked = false;
        // Seeding from the run seed makes the room choice and order the same for the same run.
        RandomNumberGeneration.Random random = new RandomNumberGeneration.Random(RunStateFactory.Instance.RandomGeneratorForRun.Seed + 25);
        chosenEvents = new List<AbstractFactoryEventRoom>();
        AdjustMapToMission map = FindObjectOfType<AdjustMapToMission>();
        if (map != null)
        {

            // Rooms are stacked upward: each origin is the running y, which then grows by that
            // room's height. With startingYPos 0, a starter of height 10 and two standard rooms of
            // 8, the origins are 0, 10 and 18, and the final room starts at 26.
            int ypos = startingYPos;
            AbstractFactoryEventRoom starterEvent = Instantiate(startingEvent);
            ForcedTile starter = new ForcedTile() { tilePrefab = startingEvent.Tile };
            starter.origin.y = ypos;
            ypos += GetRoomHeight(starter.tilePrefab);
            chosenEvents.Add(starterEvent);
            map.AddForcedTile(starter);


            // Sorting by a random key shuffles the rooms. Taking from the front and removing means
            // each room is used at most once, and fewer rooms are placed if the list runs out.
            var orderd = standardEventRooms.OrderBy(t => random.Next(100)).ToList();
            for (int i = 0; i < standardRoomsAmount && orderd.Count > 0; i++)
            {
                AbstractFactoryEventRoom nextEvent = Instantiate(orderd[0]);
                ForcedTile next = new ForcedTile() { tilePrefab = nextEvent.Tile };
                next.origin.y = ypos;
                ypos += GetRoomHeight(next.tilePrefab);
                orderd.RemoveAt(0);
                map.AddForcedTile(next);
                chosenEvents.Add(nextEvent);
            }

            // finalEventRooms must not be empty, since indexing [0] on an empty list throws.
            AbstractFactoryEventRoom finalEvent = Instantiate(finalEventRooms.OrderBy(t => random.Next(100)).ToList()[0]);
            ForcedTile final = new ForcedTile() { tilePrefab = finalEvent.Tile };
            final.origin.y = ypos;
            ypos += GetRoomHeight(final.tilePrefab);
            chosenEvents.Add(finalEvent);
            map.AddForcedTile(final);

            map.ForceTileMapSettings(mapGenSetting, new Vector2Int(mapWidth, ypos));
        }
        FinalWaveActivated = true;
        initialSpawner.InitialSpawnsActive = false;
        adjustSpawner(normalSpawner);
        adjustSpawner(specialSpawner);
    }

    private void adjustSpawner(ProgressBasedZombieSpawner zombieSpawner)
    {
        zombieSpawner.Amount = 0;
        zombieSpawner.MaxEnemies = 0;
    }

    private void FindInstances()
    {
        // Sorting by y puts the rooms in the same bottom-to-top order in which PrepareFinalWave
        // stacked their tiles, so index i pairs each room with the event chosen for it.
        roomInstances = FindObjectsOfType<FactoryRoom>().OrderBy(t => t.transform.position.y).ToList();
        for (int i = 0; i < roomInstances.Count; i++)
        {
            chosenEvents[i].TileInstance = roomInstances[i];
            roomInstances[i].DisableLootables();
        }
        var final = chosenEvents[chosenEvents.Count - 1].TileInstance;
        foreach (var item in final.Doors)
        {
            item.IsFinalDoor = true;
        }
        // Starting at -1 lets the call below enter room 0 without completing any room first.
        RoomIndex = -1;
        ProgressToNextRoom(Vector3.zero);
    }

    public List<CharacterBehaviour> HiddenCharacters = new List<CharacterBehaviour>();
    private Coroutine scanRoutine;
    public void ProgressToNextRoom(Vector3 spawnPoint)
    {
        // Closes the current room first: loot is turned off, the event is unloaded and
        // OnEventCompleted is raised.
        if (RoomIndex >= 0)
        {
            roomInstances[RoomIndex].DisableLootables();
            chosenEvents[RoomIndex].UnloadRoom();
            OnEventCompleted?.Invoke(chosenEvents[RoomIndex]);
        }

        RoomIndex++;
        // Past the last event, no room is opened. RoomIndex then equals chosenEvents.Count, which
        // IsFinaLWaveWon reads as a win.
        if (RoomIndex >= chosenEvents.Count)
        {
            return;
        }

        // Roofs: the entered room is uncovered, the room just left is covered again, and the next
        // room up is covered as well.
        roomInstances[RoomIndex].Roof.Hide();
        if (RoomIndex > 0)
        {
            GameObjectSingleton<LightManager>.Instance.ForceNight();
            roomInstances[RoomIndex - 1].Roof.Show(false);
            roomInstances[RoomIndex].EnableLights();
            for (int i = RoomIndex - 1; i >= 0; i--)
            {
                roomInstances[i].DisableLights();
            }
        }
        if (RoomIndex < roomInstances.Count - 1)
        {
            roomInstances[RoomIndex + 1].Roof.Show();
        }

        // Only one pending rescan is kept: an earlier one is stopped before a new one is started
        // for the changed room.
        if (scanRoutine != null)
        {
            StopCoroutine(scanRoutine);
        }
        scanRoutine = StartCoroutine(GraphScanRoutine());
        roomInstances[RoomIndex].EnableLootables();
        chosenEvents[RoomIndex].LoadRoom();
        // Objectives and the panel title change only for events that define objectives; otherwise
        // this call leaves them as they were.
        if (chosenEvents[RoomIndex].Objectives != null)
        {
            objectiveSystem.SetupObjectivesForDay(chosenEvents[RoomIndex].Objectives);
            FindObjectOfType<TutorialObjectivePanel>().ForceTitle(chosenEvents[RoomIndex].MissionTitle);
        }
        OnEventStarted?.Invoke(chosenEvents[RoomIndex]);
        for (int i = 0; i < HiddenCharacters.Count; i++)
        {
            CharacterBehaviour character = HiddenCharacters[i];
            if(character != null)
            {
                character.transform.position = spawnPoint;
                character.Show();
            }
        }
        // CharactersPlaced is skipped for the first room, which FindInstances enters with
        // Vector3.zero.
        if(RoomIndex >= 1)
        {
            chosenEvents[RoomIndex].CharactersPlaced();
        }
        
        SquadRegroupTactic regroup = GameObjectSingleton<SingletonLookup>.Instance.InstanceOfType<SquadRegroupTactic>();
        // The squad regroups 5 units above spawnPoint, and that regroup position is kept as
        // LastSpawnPoint. The list is then emptied, so each character is moved only once.
        if (HiddenCharacters.Count > 0)
        {
            regroup.RegroupForPos(spawnPoint + Vector3.up * 5f);
            LastSpawnPoint = regroup.RegroupToken.Position;
        }
        HiddenCharacters.Clear();
        // Only the first room starts with a door key; entering any later room takes it away.
        HasADoorKey = RoomIndex <= 0;
    }

    public Vector3 LastSpawnPoint { get; private set; }

    private IEnumerator GraphScanRoutine()
    {
        // Waits for any scan in progress to end, so a new Scan starts only once the graph is idle.
        while (aStarPath.isScanning)
        {
            yield return null;
        }
        aStarPath.Scan();
    }

    private int GetRoomHeight(FirstPassTile tile)
    {
        // The height in rows is the highest sub-tile y plus one, e.g. a top sub-tile at y 7 gives
        // 8. SubTiles must not be empty, or First throws.
        return (int)tile.SubTiles.Select(t => t.posInTile.y).OrderByDescending(t => t).First() + 1;
    }

    public bool IsFinaLWaveWon()
    {
        return FinalWaveActivated && RoomIndex >= chosenEvents.Count;
    }

    public void StartFinishSequence(FactoryDoor lastDoor)
    {
        var cam = GameObjectSingleton<SingletonLookup>.Instance.InstanceOfType<ZoomToBase>();
        TransitionManager transitionManager = GameObjectSingleton<TransitionManager>.Instance;
        Transform spawnPoint = FindObjectOfType<FactoryEscapePoint>().transform;
        SurvivorTruck truck = GameObjectSingleton<SingletonLookup>.Instance.InstanceOfType<SurvivorTruck>();
        // Handed to the transition manager. It uncovers the first room, covers the rest, rescans,
        // moves hidden characters to the escape point, locks the camera on the truck, recalls
        // survivors and then invokes its callback.
        void spawnCharacters(Action callback)
        {
            roomInstances[0].Roof.Hide();
            for (int i = 1; i < roomInstances.Count; i++)
            {
                roomInstances[i].Roof.Show();
            }
            if (scanRoutine != null)
            {
                StopCoroutine(scanRoutine);
            }
            scanRoutine = StartCoroutine(GraphScanRoutine());

            for (int i = 0; i < HiddenCharacters.Count; i++)
            {
                CharacterBehaviour character = HiddenCharacters[i];
                character.transform.position = spawnPoint.position;
                character.Show();
            }
            cam.ZoomToAndLock(truck.transform, null);
            truck.RecallSurvivors(true);
            callback.Invoke();
        }
        transitionManager.RegisterActionForLoadingScreen(spawnCharacters);
    }
}
