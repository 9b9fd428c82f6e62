/*
 * Builds a grid-based tile map in a Unity coroutine. It creates a width-by-height grid of Tile
 * records and places forced and randomly rolled multi-tile clusters. It then grows the rest of the
 * map one tile at a time from prefab banks, matching each new tile's sides to its occupied
 * neighbours and backtracking when no prefab fits or a road network ends up enclosed. Placements
 * are queued on the Tile records and instantiated in batches; afterwards connections are joined
 * until every grid tile is reachable from (0,0), an optional border ring is grown, and unused
 * joiner objects are removed. Tiles, TileHistory, RoadChains, one seeded random generator and a
 * shared loop counter that spreads work across frames are used by every step.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using MapGeneration;
using UnityEngine;
using Random = RandomNumberGeneration.Random;

public class TileMapGenerator : MonoBehaviour
{
    /// <summary>
    /// The tiles that can be played on (material 1 on the generation dummy)
    /// </summary>
    public List<Tile> PlayableTiles = new();
    /// <summary>
    /// All Tiles in the world (material 0 on the generation dummy)
    /// </summary>
    public List<Tile> Tiles = new();
    /// <summary>
    /// All tiles that have been placed in order of placement.
    /// </summary>
    private List<Tile> TileHistory = new();
    /// <summary>
    /// Contains all contiguous chains of tiles that have at lease 1 road connection.
    /// </summary>
    private List<RoadChain> RoadChains = new();

    /// <summary>
    /// When debugMode is on, Start seeds the shared map random instance from debugSeed, filling the
    /// field with a tick-derived number if it was left blank.
    /// </summary>
    [HeaderAttribute("Debug")][SerializeField] private bool debugMode; [SerializeField] private string debugSeed;
    public TileMapGenSetting Settings;
    public Vector2 gridSize;
    /// <summary>
    /// When set, MakeMapPathable and the joining of border tiles are skipped; generationRoutine
    /// clears it after the border step, so it affects a single run.
    /// </summary>
    public bool IgnoreTileConnectingPass { get; set; }
    private Transform mapPivot;

    /// <summary>
    /// Counts iterations on the shared loopsDoneThisFrame and returns true on every maxFrames-th
    /// call, resetting the count; with 6, calls one to five return false and the sixth returns
    /// true. Callers yield a frame when it is true, and because the counter is shared, switching
    /// between limits carries the count over.
    /// </summary>
    private bool shouldWaitAFrame(int maxFrames)
    {
        loopsDoneThisFrame++;
        if (loopsDoneThisFrame < maxFrames)
        {
            return false;
        }

        loopsDoneThisFrame = 0;
        return true;
    }

    /// <summary>
    /// Caches the transform used as the world-space origin for queued tiles, and subscribes
    /// AdjustScale to the coordinator's map-loaded event, which OnDestroy unsubscribes.
    /// </summary>
    private void Start()
    {
        mapPivot = transform;
        mapGen = GameObjectSingleton<SingletonLookup>.Instance.InstanceOfType<MapGenerationCoordinator>();
        if (mapGen != null)
        {
            mapGen.MapDoneLoading += AdjustScale;
        }

        if (debugMode)
        {
            // A blank seed is replaced by the current UTC tick count modulo Int32.MaxValue, so the
            // value fits an int when parsed on the next line.
            debugSeed = debugSeed == String.Empty ? (DateTime.UtcNow.Ticks % Int32.MaxValue).ToString() : debugSeed;
            MapGeneratorRandomInstance.InitState(debugSeed == String.Empty? (int)(DateTime.UtcNow.Ticks % Int32.MaxValue) : Int32.Parse(debugSeed));
        }
    }

    private void OnDestroy()
    {
        if (mapGen != null)
        {
            mapGen.MapDoneLoading -= AdjustScale;
        }
    }

    /// <summary>
    /// Generate reads gridSize, so call this first when the size changes. The map is shifted down
    /// by its full scaled height: height 10, tile height 2 and finalScale 0.5 put it at y = -10,
    /// while x is kept.
    /// </summary>
    public void SetGridSize(int width, int height)
    {
        gridSize = new Vector2(width, height);
        transform.position = new Vector2(transform.position.x,
            (-1 * height * Settings.TileSize.y) * Settings.finalScale);
    }

    #region Setup

    /// <summary>
    /// Destroys every child tile object and resets rollback bookkeeping and scale; Unity defers
    /// Destroy to the end of the frame, so the children still exist for the rest of this call.
    /// </summary>
    public void CleanUp()
    {
        foreach (var item in transform)
        {
            Destroy(((Transform)item).gameObject);
        }

        recentlyRolledBack = false;
        recentlyRolledBackTile = null;
        RecentestPlacedTile = null;
        transform.localScale = Vector3.one;
    }

    /// <summary>
    /// Resets per-run counters and creates this run's generator from the shared instance's current
    /// seed, then runs the passes as a coroutine; callback fires when they end.
    /// </summary>
    public void Generate(Action callback)
    {
        timesRolledBack = 0;
        tilesProtectedFromReseed = 0; 
        timesReseeded = 0; 
        loopsDoneThisFrame = 0;
        tileMapRandom = new Random(MapGeneratorRandomInstance.CurrentSeed);
        StartCoroutine(generationRoutine(callback));
    }

    /// <summary>
    /// Runs the passes in a fixed order: forced clusters, required then optional first-pass
    /// clusters, growth fill, pathing, then a snapshot of PlayableTiles taken before any border
    /// tile exists. Each pass waits until the previous pass's queued tiles are instantiated, which
    /// pathing needs because joining touches Representation.
    /// </summary>
    private IEnumerator generationRoutine(Action callback)
    {
        var startTime = Time.realtimeSinceStartup;
        CleanUp();
        GenerateEmptyCoordinates();
        yield return PlaceForcedTiles();
        yield return null;
        yield return PlaceRequiredFirstPassTiles();
        yield return null;
        yield return PlaceRegularFirstPassTiles();
        yield return null;
        yield return FillMapWithTiles();
        yield return null;
        MakeMapPathable();
        yield return null;
        FinaliseGameTileList();
        yield return null;

        if (Settings.GenerateEdgeTiles)
        {
            yield return GenerateBorder();
        }

        yield return null;
        IgnoreTileConnectingPass = false;
        yield return null;
        CleanupUnnusedConnections();
        callback?.Invoke();
        var extime = Time.realtimeSinceStartup - startTime;
        Debug.Log("Map generation: finished in "+extime);
    }

    /// <summary>
    /// Called when the coordinator reports the map has loaded; SetGridSize already scaled the
    /// vertical offset by the same finalScale.
    /// </summary>
    private void AdjustScale()
    {
        transform.localScale = new Vector3(1, 1, 1) * Settings.finalScale;
    }

    /// <summary>
    /// Copies Tiles before any border ring exists; GenerateBorder treats every tile missing from
    /// this copy as a border tile.
    /// </summary>
    public void FinaliseGameTileList()
    {
        PlayableTiles = new List<Tile>(Tiles);
    }

    #endregion

    #region First Pass

    

    /// <summary>
    /// Per-cluster record for the backtracking in PlaceRequiredFirstPassTiles: the origins already
    /// tried, and the grid tiles the current placement occupies so it can be undone.
    /// </summary>
    public class FirstPassPlacementData
    {
        public FirstPassTile TileData;
        public List<Vector2> TriedPositions = new();
        public List<Tile> occupiedTiles = new();

        /// <summary>
        /// Undoes the cluster's placement by resetting each occupied tile, dropping its queued
        /// prefab and destroying any instantiated object, then empties the list. TriedPositions is
        /// kept, so the next attempt picks a new origin.
        /// </summary>
        public void ClearRepresentation()
        {
            foreach (var tile in occupiedTiles)
            {
                tile.ResetTile();
                tile.QueuedRepresentation = null;
                
                if (tile.Representation != null)
                {
                    Destroy(tile.Representation.gameObject);
                }
            }
            
            occupiedTiles.Clear();
        }
    }

    /// <summary>
    /// Forced clusters skip every legality check and are queued at their configured origins, then
    /// instantiated in one batch.
    /// </summary>
    private IEnumerator PlaceForcedTiles()
    {
        foreach (var tile in Settings.forcedTiles)
        {
           yield return PlaceTileCluster(tile.tilePrefab, tile.origin, true);
        }
        
        yield return PlaceAllQueuedTiles();
    }

    /// <summary>
    /// First rolls which clusters to place, then places them in order with backtracking. On success
    /// the index advances; on failure it steps back, and the previous cluster is cleared and moved
    /// to an untried origin. The loop ends when all clusters are placed or when the first cluster
    /// has run out of origins (index -1).
    /// </summary>
    private IEnumerator PlaceRequiredFirstPassTiles()
    {
        List<FirstPassTile> clustersToPlace = new();
        var requiredPasses = Settings.firstPasses.Where(t => t.RequiredToPlace);
        foreach (var firstPass in requiredPasses)
        {
            for (var i = 0; i < firstPass.GenerationCount; i++)
            {
                // Next(0, 101) yields 0 to 100, so a chance of 0.25 passes on rolls 0 to 25, which
                // is 26 of 101 outcomes.
                if (tileMapRandom.Next(0, 101) <= firstPass.chanceToGenerateEach * 100)
                {
                    // Only clusters whose minimum map size fits the grid are eligible; if none
                    // fit, this roll places nothing.
                    var tiles = firstPass.possibleTiles.Where(t=> gridSize.x >= t.minMapSize.x && gridSize.y >= t.minMapSize.y).ToArray();
                    if (tiles.Length == 0)
                    {
                        continue;
                    }

                    var cluster = tiles[tileMapRandom.Next(0, tiles.Length)];
                    
                    clustersToPlace.Add(cluster);
                }
            }
        }
        
        var placementData = new List<FirstPassPlacementData>();
        var index = 0;
        while (index < clustersToPlace.Count && index > -1)
        {
            FirstPassPlacementData currentPlacementData;
            // Revisiting an index after a later failure reuses its stored record and keeps the
            // origins already tried; the record is taken off the list and re-added only if
            // placement succeeds again.
            if (index < placementData.Count)
            {
                currentPlacementData = placementData[index];
                placementData.Remove(currentPlacementData);
            }
            else
            {
                currentPlacementData = new FirstPassPlacementData();
            }
         
            // placementData holds one entry per placed cluster, so after index steps back,
            // placementData[index] is the previous cluster's record. A failed cluster's own record
            // is dropped, so that cluster gets fresh origins once the one before it has moved.
            yield return PlaceTileClusterRandomly(clustersToPlace[index], currentPlacementData, (success) =>
            {
                index += success ? 1 : -1;
                if (index >= 0)
                {
                    if (success)
                    {
                        placementData.Add(currentPlacementData);
                    }
                    else
                    {
                        placementData[index].ClearRepresentation();
                    }
                }
            });
        }
        
        yield return PlaceAllQueuedTiles();
    }

    /// <summary>
    /// Optional clusters are rolled the same way but placed independently: one that finds no spot
    /// is skipped without backtracking.
    /// </summary>
    private IEnumerator PlaceRegularFirstPassTiles()
    {
        var regularPasses = Settings.firstPasses.Where(t => !t.RequiredToPlace);
        foreach (var firstPass in regularPasses)
        {
            for (var i = 0; i < firstPass.GenerationCount; i++)
            {
                if (tileMapRandom.Next(0, 101) <= firstPass.chanceToGenerateEach * 100)
                {
                    var tiles = firstPass.possibleTiles.Where(t=> gridSize.x >= t.minMapSize.x && gridSize.y >= t.minMapSize.y).ToArray();
                    if (tiles.Length == 0)
                    {
                        continue;
                    }

                    var cluster = tiles[tileMapRandom.Next(0, tiles.Length)];
                    
                    yield return PlaceTileClusterRandomly(cluster, null);
                }
            }
        }
        
        yield return PlaceAllQueuedTiles();
    }

    /// <summary>
    /// Tries random candidate origins until PlaceTileCluster accepts one, and reports the outcome
    /// through callback. Without placement data the candidates are the open tiles; with it, they
    /// are every tile whose position has not been tried yet, whatever its status, and each try is
    /// recorded.
    /// </summary>
    private IEnumerator PlaceTileClusterRandomly(FirstPassTile cluster, FirstPassPlacementData currentPlacementData, Action<bool> callback = null)
    {
        var allOpenTiles = Tiles.Where(t => t.Status == TileStatus.Open).ToList();
        if (currentPlacementData != null)
        {
            allOpenTiles = Tiles.Where(t =>  currentPlacementData != null && !currentPlacementData.TriedPositions.Contains(t.pos)).ToList();
        }
        while (allOpenTiles.Count > 0)
        {
            if (shouldWaitAFrame(loopsPerCalculationFrame))
            {
                yield return null;
            }

            // Rejected candidates are removed below, so each origin is tried at most once per
            // call.
            var tile = allOpenTiles[tileMapRandom.Next(0, allOpenTiles.Count)];

            var pos = tile.pos;
            
            if (currentPlacementData != null)
            {
                currentPlacementData.TriedPositions.Add(pos);
            }

            List<Vector2> tilesOccupied = new();
            
            if (PlaceTileCluster(cluster, pos, false, tilesOccupied))
            {
                if (currentPlacementData != null)
                {
                    foreach (var tilePos in tilesOccupied)
                    {
                        // Recorded so that ClearRepresentation can undo this placement if a later
                        // required cluster fails.
                        currentPlacementData.occupiedTiles.Add(GetTileAt(tilePos));
                    }
                }

                callback?.Invoke(true);
                
                yield break;
            }

            allOpenTiles.Remove(tile);
        }

        
        Debug.Log("failed to place the tile");
        callback?.Invoke(false);
    }

    /// <summary>
    /// Checks every sub-tile before queuing any, so a cluster is placed whole or not at all. A
    /// sub-tile fails if its offset lands off the grid, lands on an occupied tile, or has prefab
    /// sides that clash with occupied neighbours; forced placement skips these checks. On success
    /// each queued position is appended to positions when that list is given.
    /// </summary>
    private bool PlaceTileCluster(FirstPassTile cluster, Vector2 pos, bool forced = false, List<Vector2> positions = null)
    {
        Debug.Log("trying to place " + cluster.name + " at origin " + pos.x + "," + pos.y);
        // try and place tiles
        bool canPlace = true;
        if (!forced)
        {
            foreach (var subTile in cluster.SubTiles)
            {
                Tile tileAtSubTilePosition = GetTileAt(pos + subTile.posInTile);
    
                if (tileAtSubTilePosition == null)
                {
                    canPlace = false;
                    continue;
                }
                        
                if (tileAtSubTilePosition.Status == TileStatus.Occupied)
                {
                    canPlace = false;
                    continue;
                }
                        
                // Requirements come only from tiles already occupied, so sub-tiles of the same
                // cluster are not checked against each other.
                var reqs = GetTileRequirements(tileAtSubTilePosition);
                Debug.Log(tileAtSubTilePosition.pos.x + "," +tileAtSubTilePosition.pos.y + " needs " + reqs.Length );
                if (!IsLegalPlacement(subTile.tilePrefab, reqs))
                {
                    canPlace = false;
                }
            }
        }

        if (canPlace)
        {
            Debug.Log("placing");
            foreach (var subTile in cluster.SubTiles)
            {
                QueueTilePlacement(subTile.tilePrefab, pos + subTile.posInTile);
                positions?.Add(pos + subTile.posInTile);
            }
            
            return true;
        }
        else
        {
            Debug.Log("could not place");
        }

        return false;
    }
    #endregion

    #region Border

    /// <summary>
    /// Adds a one-tile ring around the grid and grows it with the same fill loop using the border
    /// bank. It then turns every tile not in PlayableTiles into scenery: joined on all sides,
    /// stripped of playable elements and tagged with BorderTileFlag.
    /// </summary>
    private IEnumerator GenerateBorder()
    {
        useBorderTiles = true;
        Vector2 pos = Vector2.one;
        var w = (int)gridSize.x;
        var h = (int)gridSize.y;
        // The loops run from -1 to width and from -1 to height, but only edge cells are added; a 3
        // by 2 grid gets 5 times 4 minus 6, which is 14 tiles.
        for (int x = -1; x < w+1; x++)
        {
            pos.x = x;
            for (int y = -1; y < h+1; y++)
            {
                pos.y = y;
                
                if (x == -1 || x == gridSize.x || y == -1 || y == gridSize.y)
                {
                    var newTile = new Tile(pos);
                    Tiles.Add(newTile);
                    // Links the new tile with neighbours that already exist, so connections on
                    // occupied edge tiles point at it and the fill pass can grow into it.
                    OpenAllNeigboringTiles(newTile);
                }
            }
        }
        
        // TileHistory still holds the interior tiles, so this fill pass protects them from
        // rollback and only border tiles can be undone.
        yield return FillMapWithTiles();
        
        foreach (var tile in Tiles)
        {
            if (!PlayableTiles.Contains(tile))
            {
                ForceJoinAllConnections(tile);
                tile.Representation.RemovePlayableElements();
                tile.Representation.gameObject.AddComponent<BorderTileFlag>();
            }
            
        }
        
        useBorderTiles = false;
    }

    #endregion

    #region Tiles
    /// <summary>
    /// will only generate roads, but the connectoner should take care of making the map pathable via AI tiles
    /// </summary>
    private IEnumerator FillMapWithTiles()
    {
        // Everything already in TileHistory is protected, so rollbacks in this pass never undo
        // tiles from earlier passes.
        tilesProtectedFromReseed = TileHistory.Count;
        bool legalMap = true;
        var allOpenTiles = Tiles.Where(t => t.Status == TileStatus.Open).ToList();
        // Grows while open tiles remain and rolls back while the road chains are illegal, so the
        // pass ends only when no tile is open and the map is legal. Both conditions are re-read
        // each iteration because Expand and Rollback change statuses and chains.
        while (allOpenTiles.Count > 0 || !legalMap)
        {
            if (legalMap)
            {
                Expand();
            }
            else
            {
                Rollback();
            }

            allOpenTiles = Tiles.Where(t => t.Status == TileStatus.Open).ToList();
            legalMap = IsLegalMap();
            if (shouldWaitAFrame(loopsPerCalculationFrame))
            {
                yield return null;
            }
        }
        
        // Growth only queues prefabs; they are instantiated here once the layout is settled.
        yield return PlaceAllQueuedTiles();
        
    }

    /// <summary>
    /// Flood-fills over road connections to group tiles into chains. A tile joins a chain when it
    /// has at least one road connection, and its road neighbours are queued in turn; a neighbour
    /// reached this way without road connections is consumed without being added. Tiles without
    /// roads give empty chains, which are dropped.
    /// </summary>
    private void FindRoadChains()
    {
        RoadChains.Clear();
        var tiles = new List<Tile>(Tiles);
        while (tiles.Count > 0)
        {
            var chain = RoadChain.Empty;
            var pendingTiles = new List<Tile>();
            pendingTiles.Add(tiles[0]);
            while (pendingTiles.Count > 0)
            {
                var tile = pendingTiles[0];
                if (tiles.Contains(tile))
                {
                    tiles.Remove(tile);
                    var roadConnections = tile.GetRoadConnections();
                    if (roadConnections.Length >= 1)
                    {
                        chain.RoadTiles.Add(tile);
                        foreach (var connection in roadConnections)
                        {
                            if (connection.ConnectedTile != null && tiles.Contains(connection.ConnectedTile))
                            {
                                pendingTiles.Add(connection.ConnectedTile);
                            }
                        }
                    }
                }
                
                pendingTiles.Remove(tile);
            }

            if (chain.RoadTiles.Count > 0)
            {
                RoadChains.Add(chain);
            }
        }
    }

    /// <summary>
    /// A chain stays legal while some road connection has no linked tile, as past the grid edge, or
    /// leads to a tile not yet occupied. Once every road end in a chain meets an occupied tile, the
    /// chain is closed and the map is illegal, which makes FillMapWithTiles roll back.
    /// </summary>
    private bool IsLegalMap()
    {
        var overallLegal = true;
        foreach (var chain in RoadChains)
        {
            var hasOpening = false;
            var hasWall = false;
            foreach (var tile in chain.RoadTiles)
            {
                foreach (var connection in tile.GetRoadConnections())
                {
                    if (connection.ConnectedTile == null)
                    {
                        hasOpening = true;
                    }
                    else if (connection.ConnectedTile.Status != TileStatus.Occupied)
                    {
                        hasWall = true;
                    }
                }
            }

            if (!hasOpening && !hasWall)
            {
                overallLegal = false;
            }
        }

        return overallLegal;
    }

    /// <summary>
    /// Repeatedly joins a random connection from the reachable region to an unreached tile until
    /// all width-times-height grid tiles are reachable from Tiles[0]. Joining marks both sides
    /// Joined, which GetPathableTiles treats like a road, so each round grows the region by at
    /// least one tile. It runs before the border ring is added, so the grid size matches the count
    /// of Tiles.
    /// </summary>
    private void MakeMapPathable()
    {
        if (IgnoreTileConnectingPass)
        {
            return;
        }
        
        var pathableTiles = GetPathableTiles();

        while (pathableTiles.Length < gridSize.x * gridSize.y)
        {
            List<Connection> validConnections = new();
            
            foreach (var tile in pathableTiles)
            {
                validConnections.AddRange(tile.Connections);
            }

            Debug.Log("valid connections: " + validConnections.Count);
            var connectionToUse = 
                validConnections.Where(t => 
                    !pathableTiles.Contains(t.ConnectedTile) && 
                    t.ConnectedTile != null).ToArray();
            
            var con = connectionToUse[tileMapRandom.Next(0, connectionToUse.Length)];
            
            JoinConnection(con);
            
            pathableTiles = GetPathableTiles();
        }
    }

    /// <summary>
    /// Roads and joined connections count as walkable, but only when they lead to a linked tile.
    /// </summary>
    private bool IsPathableConnection(Connection con)
    {
        return (con.connectionType == ConnectionType.Road || con.connectionType == ConnectionType.Joined) && con.ConnectedTile != null;
    }

    /// <summary>
    /// Breadth-first search from Tiles[0], which GenerateEmptyCoordinates makes the (0,0) tile,
    /// following only pathable connections. A tile can be queued more than once but is expanded
    /// only once, because traversedTiles is checked first.
    /// </summary>
    private Tile[] GetPathableTiles()
    {
        List<Tile> traversedTiles = new();
        List<Tile> tilesLeftToGoThrough = new();
        tilesLeftToGoThrough.Add(Tiles[0]);
        while (tilesLeftToGoThrough.Count != 0)
        {
            var tile = tilesLeftToGoThrough[0];
            if (!traversedTiles.Contains(tile))
            {
                var pathableConnections = tile.Connections.Where(t => IsPathableConnection(t)).ToArray();
                if (pathableConnections.Length >= 1)
                {
                    foreach (var tileToBeTraversed in pathableConnections)
                    {
                        if (tileToBeTraversed.ConnectedTile != null && !traversedTiles.Contains(tileToBeTraversed.ConnectedTile))
                        {
                            tilesLeftToGoThrough.Add(tileToBeTraversed.ConnectedTile);
                        }
                    }
                }
                traversedTiles.Add(tile);
            }
            tilesLeftToGoThrough.Remove(tile);
        }

        return traversedTiles.ToArray();
    }

    /// <summary>
    /// Marks a connection and its reverse on the neighbour as Joined, and tells both instantiated
    /// tile objects to show their joiners for that side. It needs Representation to be set, so it
    /// runs only after queued tiles are instantiated; null input is ignored.
    /// </summary>
    private void JoinConnection(Connection connectionToUse)
    {
        if (connectionToUse == null)
        {
            return;
        }
        connectionToUse.connectionType = ConnectionType.Joined;
        connectionToUse.BaseTile.Representation.Join(connectionToUse.direction);
        if (connectionToUse.ConnectedTile != null)
        {
            var backwardsConnection = connectionToUse.ConnectedTile.Connections.FirstOrDefault(t =>
                t.direction == DirectionExtensions.FlipDirection(connectionToUse.direction));
            backwardsConnection.connectionType = ConnectionType.Joined;
            backwardsConnection.BaseTile.Representation.Join(backwardsConnection.direction);
        }
    }

    /// <summary>
    /// Joins every side of the tile to seal border tiles; skipped when IgnoreTileConnectingPass is
    /// set.
    /// </summary>
    private void ForceJoinAllConnections(Tile tile)
    {
        if (IgnoreTileConnectingPass)
        {
            return;
        }
        foreach (var connection in tile.Connections)
        {
            JoinConnection(connection);
        }
    }

    /// <summary>
    /// Lets each instantiated tile destroy its joiner objects that ended inactive; tiles without a
    /// representation are skipped.
    /// </summary>
    private void CleanupUnnusedConnections()
    {
        foreach (var tile in Tiles)
        {
            tile.Representation?.CleanUpUnusedConnections();
        }
    }
    #endregion

    #region TileGen

    /// <summary>
    /// Builds width-times-height Tile records with x as the outer loop, so Tiles[0] is (0,0), which
    /// Expand and GetPathableTiles start from. History is cleared as well, so no tile from an
    /// earlier run stays protected or can be rolled back.
    /// </summary>
    private void GenerateEmptyCoordinates()
    {
        Tiles.Clear();
        TileHistory.Clear();
        
        Vector2 pos = Vector2.one;
        var w = (int)gridSize.x;
        var h = (int)gridSize.y;
        for (int x = 0; x < w; x++)
        {
            pos.x = x;
            for (int y = 0; y < h; y++)
            {
                pos.y = y;
                // Vector2 is a struct, so reusing pos passes each new Tile its own copy.
                Tiles.Add(new Tile(pos));
            }
        }
    }

    /// <summary>
    /// Picks the next tile to fill and queues a fitting prefab there. After a rollback it retries
    /// the rolled-back position. Otherwise it follows a random open road connection from the newest
    /// tile that has one, then any open connection, and finally falls back to Tiles[0].
    /// </summary>
    private void Expand()
    {
        Tile nextTile = null;
        if (recentlyRolledBack)
        {
            nextTile = recentlyRolledBackTile;
            recentlyRolledBack = false;
        }
        else
        {
            for (int i = TileHistory.Count - 1; i >= 0; i--)
            {
                var openConnections = TileHistory[i].GetOpenRoadConnections().ToArray();

                if (openConnections.Length >= 1)
                {
                    nextTile =
                        openConnections[tileMapRandom.Next(0, openConnections.Length)]
                            .ConnectedTile;
                    break;
                }
            }
        }

        if (nextTile == null)
        {
            for (int i = TileHistory.Count - 1; i >= 0; i--)
            {
                var openConnections = TileHistory[i].GetOpenConnections().ToArray();

                if (openConnections.Length >= 1)
                {
                    nextTile =
                        openConnections[tileMapRandom.Next(0, openConnections.Length)]
                            .ConnectedTile;
                    break;
                }
            }
        }

        if (nextTile == null)
        {
            nextTile = Tiles[0];
        }

        RecentestPlacedTile = nextTile;
        var neededConnections = GetTileRequirements(nextTile);

        // Banks are tried in list order and tiles at random within a bank, so earlier banks take
        // priority; the border bank replaces the main bank only during the border pass, and only
        // when it is not empty.
        var bankToUse = useBorderTiles && Settings.borderTileBank.Count > 0 ? Settings.borderTileBank : Settings.tileBank;
        var attempts = bankToUse.Count;
        for (int index = 0; index < attempts; index++)
        {
            var tilesToPickFrom = new List<TilePrefab>(bankToUse[index].Tiles);
            while (tilesToPickFrom.Count > 0)
            {
                var blackList = nextTile.Blacklist;
                var prefab = tilesToPickFrom[tileMapRandom.Next(0, tilesToPickFrom.Count)];

                if (IsLegalPlacement(prefab, neededConnections, blackList))
                {
                    // The chosen prefab is blacklisted for this tile, so if the placement is
                    // rolled back and the tile retried, a different prefab is picked.
                    blackList.Add(prefab);
                    QueueTilePlacement(prefab, nextTile.pos);
                    FindRoadChains();
                    return;
                }

                tilesToPickFrom.Remove(prefab);
            }
        }
        
        Debug.Log("placement has failed");
        // No prefab in any bank fits the occupied neighbours, so the newest placement is undone
        // and its tile is retried next.
        Rollback();
    }

    private bool recentlyRolledBack;
    private Tile recentlyRolledBackTile;
    private Tile RecentestPlacedTile;
    /// <summary>
    /// Number of single-step rollbacks allowed before Rollback reseeds and clears the whole pass.
    /// </summary>
    private const int rollbackLimitBeforeReseed = 20;
    private MapGenerationCoordinator mapGen;
    private bool useBorderTiles;

    private int timesRolledBack;
    /// <summary>
    /// TileHistory entries below this count belong to earlier passes and are never rolled back; it
    /// is set at the start of each fill pass.
    /// </summary>
    private int tilesProtectedFromReseed;
    private int timesReseeded;
    /// <summary>
    /// Loop iterations per frame for search loops and for instantiation loops, passed to
    /// shouldWaitAFrame.
    /// </summary>
    private const int loopsPerCalculationFrame = 6;
    private const int loopsPerPlacementFrame = 3;
    private int loopsDoneThisFrame;
    private Random tileMapRandom;
    
    /// <summary>
    /// Normally undoes the newest placement. On the 21st call after a reset, it reseeds the
    /// generator with the base seed plus the reseed count and undoes every unprotected tile; for
    /// example, 50 history entries with 10 protected removes 40. Either way it stops at the
    /// protected boundary and leaves the oldest removed tile for Expand to retry.
    /// </summary>
    private void Rollback()
    {
        var rollbackCount = 1;
        if (timesRolledBack >= rollbackLimitBeforeReseed)
        {
            timesRolledBack = 0;
            timesReseeded += 1;
            tileMapRandom = new Random(MapGeneratorRandomInstance.CurrentSeed + timesReseeded);
            rollbackCount = Mathf.Max(rollbackCount, TileHistory.Count - tilesProtectedFromReseed);
        }
        else
        {
            timesRolledBack++;
        }
        
        for (var rollback = 0; rollback < rollbackCount && TileHistory.Count > tilesProtectedFromReseed; rollback++)
        {
            var currentTile = TileHistory[TileHistory.Count - 1];

            // When the tile being undone is not the last tile Expand worked on, that tile's
            // blacklist is cleared, since an earlier tile is about to change and prefabs excluded
            // there may fit again.
            if (currentTile != RecentestPlacedTile)
            {
                RecentestPlacedTile.Blacklist.Clear();
                RecentestPlacedTile = currentTile;
            }
            
            currentTile.ResetTile();
            RecentestPlacedTile.QueuedRepresentation = null;
            if (RecentestPlacedTile.Representation != null)
            {
                Destroy(currentTile.Representation.gameObject);
            }
            TileHistory.Remove(currentTile);
            // Expand picks this tile up next, so growth resumes at the oldest position undone.
            recentlyRolledBackTile = currentTile;
            recentlyRolledBack = true;
        }

        // Chains are rebuilt so that the next IsLegalMap sees the reduced map.
        FindRoadChains();
    }

    /// <summary>
    /// For each side of the tile with an occupied neighbour, lists the connection type that
    /// neighbour shows back toward it. For example, a neighbour on the right with a Road on its
    /// left side yields (Road, Right). Unoccupied or missing neighbours impose nothing.
    /// </summary>
    private ConnectionSpecification[] GetTileRequirements(Tile baseTile)
    {
        var requirements = new List<ConnectionSpecification>();

        if (baseTile != null)
        {
            foreach (var connection in baseTile.Connections)
            {
                var tileAtPos =  GetTileAt(baseTile.pos + connection.direction.GetVector());

                if (tileAtPos == null || tileAtPos.Status != TileStatus.Occupied)
                {
                    continue;
                }

                var conn = tileAtPos.Connections.FirstOrDefault(t => t.direction ==
                                                                     DirectionExtensions.FlipDirection(
                                                                         connection.direction));
                
                if (conn != null)
                {
                    requirements.Add(new ConnectionSpecification(conn.connectionType, connection.direction));
                }
            }
        }
        
        return requirements.ToArray();
    }

    /// <summary>
    /// A prefab fits when each required direction it defines has the same connection type;
    /// directions the prefab does not define are not checked. An empty requirement list is accepted
    /// at once, before the blacklist is consulted.
    /// </summary>
    private bool IsLegalPlacement(TilePrefab prefab, ConnectionSpecification[] neededConnections, List<TilePrefab> Blacklist = null)
    {
        if (neededConnections.Length == 0)
        {
            return true;
        }

        if (Blacklist != null)
        {
            if (Blacklist.Contains(prefab))
            {
                return false;
            }
        }
        
        foreach (var neededConnection in neededConnections)
        {
            var conn = prefab.Connections.FirstOrDefault(t => t.direction == neededConnection.direction);
            if (conn != null)
            {
                if (conn.connectionType != neededConnection.connectionType)
                {
                    return false;
                }
            }
        }

        return true;
    }

    /// <summary>
    /// Records a placement without instantiating it: the tile becomes Occupied with the prefab's
    /// connections, its neighbours are opened and linked, and it is pushed onto TileHistory. World
    /// position is component-wise, so tile size (2, 2) at (3, 1) lands 6 right and 2 up from the
    /// pivot.
    /// </summary>
    private void QueueTilePlacement(TilePrefab prefab, Vector2 pos)
    {
        Vector2 worldPos = (Vector2)mapPivot.position + pos * Settings.TileSize;
        var tile = GetTileAt(pos);
        tile.Status = TileStatus.Occupied;
        tile.SetupNeededConnections(prefab);
        tile.QueuedRepresentation = prefab;
        tile.QueuedWorldPosition = worldPos;
        
        OpenAllNeigboringTiles(tile);
        
        TileHistory.Add(tile);
    }

    /// <summary>
    /// Instantiates every queued prefab as a child of this object and clears the queue. The frame
    /// counter advances for every tile checked, queued or not, and yields on every third.
    /// </summary>
    private IEnumerator PlaceAllQueuedTiles()
    {
        foreach (var tile in Tiles)
        {
            if (tile.QueuedRepresentation != null)
            {
                var tileObject = GameObject.Instantiate(tile.QueuedRepresentation, tile.QueuedWorldPosition, Quaternion.identity, transform);
                tile.Representation = tileObject;
                tile.QueuedRepresentation = null;
            }
            
            if (shouldWaitAFrame(loopsPerPlacementFrame))
            {
                yield return null;
            }
        }
    }

    /// <summary>
    /// Same bookkeeping as QueueTilePlacement, but the prefab is instantiated at once.
    /// </summary>
    private void PlaceTile(TilePrefab prefab, Vector2 pos)
    {
        Vector2 worldPos = (Vector2)mapPivot.position + pos * Settings.TileSize;
        var tileObject = Instantiate(prefab, worldPos, Quaternion.identity, transform);
        var tile = GetTileAt(pos);
        tile.Status = TileStatus.Occupied;
        tile.SetupNeededConnections(prefab);
        tile.Representation = tileObject;
        
        OpenAllNeigboringTiles(tile);
        
        TileHistory.Add(tile);
    }
    
    /// <summary>
    /// Opens and links the four orthogonal neighbours; off-grid ones are skipped.
    /// </summary>
    private void OpenAllNeigboringTiles(Tile tile)
    {
        OpenNeigboringTile(tile, Direction.Up);
        OpenNeigboringTile(tile, Direction.Down);
        OpenNeigboringTile(tile, Direction.Left);
        OpenNeigboringTile(tile, Direction.Right);
    }

    /// <summary>
    /// An Unknown neighbour becomes Open so it counts as a fill candidate, and an occupied one gets
    /// its facing connection linked back. The base tile's connection toward the neighbour is linked
    /// whatever the neighbour's status.
    /// </summary>
    private void OpenNeigboringTile(Tile baseTile, Direction direction)
    {
        var tileToOpen = GetTileAt(baseTile.pos + direction.GetVector());
        if (tileToOpen != null)
        {
            if (tileToOpen.Status == TileStatus.Unknown)
            {
                tileToOpen.Status = TileStatus.Open;
            }

            if (tileToOpen.Status == TileStatus.Occupied)
            {
                var flippedConn = tileToOpen.Connections.FirstOrDefault(t =>
                            t.direction == DirectionExtensions.FlipDirection(direction));
                
                if (flippedConn != null)
                {
                    flippedConn.ConnectedTile = baseTile;
                }
            } 
            
            var conn = baseTile.Connections.FirstOrDefault(t => t.direction == direction);
            if (conn != null)
            {
                conn.ConnectedTile = tileToOpen;
            }
        }
    }

    /// <summary>
    /// Linear search on truncated coordinates; null means no tile exists there, which callers treat
    /// as off the grid.
    /// </summary>
    private Tile GetTileAt(Vector2 pos)
    {
        return Tiles.FirstOrDefault(t => (int)t.pos.x == (int)pos.x && (int)t.pos.y == (int)pos.y);
    }

    /// <summary>
    /// Tests a position against the grid's world rectangle from the pivot, inset by paddingInTiles
    /// on every side using the tile height for both axes. For example, 1 by 1 tiles, a 10 by 8 grid
    /// and padding 1 give an 8 by 6 rectangle starting one unit in.
    /// </summary>
    public bool IsContainedWithinBorder(Transform tran, float paddingInTiles = 0)
    {
        var paddingInUnitts = Settings.TileSize.y * paddingInTiles;
        Rect rect = new Rect(mapPivot.transform.position.x + paddingInUnitts,
            mapPivot.transform.position.y + paddingInUnitts,
            Settings.TileSize.x * gridSize.x - paddingInUnitts * 2,
            Settings.TileSize.y * gridSize.y - paddingInUnitts * 2);

        return rect.Contains(tran.position);
    }
    #endregion

}
