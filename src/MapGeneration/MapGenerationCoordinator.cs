using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace MapGeneration
{
    /// <summary>
    /// Generates the map of the selected mission from its seed and tells the rest of the game:
    /// MapDoneLoading when the tiles stand, MapResized with the playable bounds, then the survivor
    /// spawn, and finally rescans the pathfinding graph (GraphUpdateManager.GraphScanned).
    /// </summary>
    public class MapGenerationCoordinator : GameObjectSingleton<MapGenerationCoordinator>
    {
        [SerializeField] private global::TileMapGenerator tileMapGenerator;
        [SerializeField] private AdjustMapToMission mapAdjuster;
        [SerializeField] private Transform survivorSpawnPoint;
        [SerializeField] private RectTransform playableArea;

        protected override bool dontDestroyOnLoad => false;

        public event Action MapDoneLoading;
        public event Action<Bounds> MapResized;
        public event Action<Transform> SurvivorSpawnDetermined;
        public event Action MapCleanedUp;

        public Transform SurvivorSpawnPoint => survivorSpawnPoint;
        public Bounds MapBounds { get; private set; }
        public bool HasMap { get; private set; }
        public bool IsGenerating { get; private set; }

        private readonly List<Action> mapReadyCallbacks = new();

        private void Awake()
        {
            if (survivorSpawnPoint == null)
            {
                survivorSpawnPoint = new GameObject("SurvivorSpawnPoint").transform;
                survivorSpawnPoint.SetParent(transform, false);
            }
        }

        private void Start()
        {
            if (GetComponent<GenerateMenuMap>() != null)
            {
                GenerateMap((IMapMission)null);
            }
        }

        /// <summary>
        /// Generates the map of the mission selected in the game manager.
        /// </summary>
        public void GenerateMap(Action mapReadyCallback = null)
        {
            var gameManager = RAGameManager.FindInstance();
            var mission = gameManager != null ? gameManager.MissionManager.SelectedMission as IMapMission : null;
            GenerateMap(mission, mapReadyCallback);
        }

        /// <summary>
        /// The callback runs once the map stands and its graph is scanned. A call while a map is
        /// being generated only waits for that map.
        /// </summary>
        public void GenerateMap(IMapMission mission, Action mapReadyCallback = null)
        {
            if (mapReadyCallback != null)
            {
                mapReadyCallbacks.Add(mapReadyCallback);
            }

            if (IsGenerating)
            {
                return;
            }

            IsGenerating = true;
            StartCoroutine(generationRoutine(mission));
        }

        private IEnumerator generationRoutine(IMapMission mission)
        {
            // A frame first, so the generator has started and events picked with the mission have
            // added their tiles.
            yield return null;

            if (tileMapGenerator == null)
            {
                tileMapGenerator = FindObjectOfType<global::TileMapGenerator>();
                if (tileMapGenerator == null)
                {
                    Debug.LogError("Map generation: no TileMapGenerator in the scene");
                    IsGenerating = false;
                    yield break;
                }
            }

            if (mapAdjuster == null)
            {
                mapAdjuster = FindObjectOfType<AdjustMapToMission>();
                if (mapAdjuster == null)
                {
                    mapAdjuster = gameObject.AddComponent<AdjustMapToMission>();
                }
            }

            removeOldMap();

            var seed = mission != null ? mission.MapSettings.seed : UnityEngine.Random.Range(0, int.MaxValue);
            MapGeneratorRandomInstance.InitState(seed);
            mapAdjuster.AdjustGenerator(tileMapGenerator, mission);

            var generated = false;
            tileMapGenerator.Generate(() => generated = true);
            while (!generated)
            {
                yield return null;
            }

            // Joiners and sites removed by the generated tiles leave at the end of this frame.
            yield return null;

            HasMap = true;
            MapDoneLoading?.Invoke();

            MapBounds = calculateBounds();
            resizePlayableArea();
            MapResized?.Invoke(MapBounds);

            survivorSpawnPoint.position = findSurvivorSpawnPosition();
            SurvivorSpawnDetermined?.Invoke(survivorSpawnPoint);

            if (AstarPath.active != null)
            {
                var scanned = false;
                GameObjectSingleton<GraphUpdateManager>.Instance.StartAsyncScan(true, () => scanned = true);
                while (!scanned)
                {
                    yield return null;
                }
            }

            IsGenerating = false;
            var callbacks = mapReadyCallbacks.ToArray();
            mapReadyCallbacks.Clear();
            foreach (var callback in callbacks)
            {
                callback.Invoke();
            }
        }

        /// <summary>
        /// Removes the map of the last mission. With renderOldMap its tiles stay in view as scenery,
        /// without anything playable, until the next map replaces them.
        /// </summary>
        public void CleanupOldMap(bool renderOldMap)
        {
            if (IsGenerating)
            {
                return;
            }

            if (renderOldMap)
            {
                HasMap = false;
                if (tileMapGenerator != null)
                {
                    foreach (var tile in tileMapGenerator.Tiles)
                    {
                        if (tile.Representation != null)
                        {
                            tile.Representation.RemovePlayableElements();
                        }
                    }
                }
                MapCleanedUp?.Invoke();
                return;
            }

            removeOldMap();
        }

        private void removeOldMap()
        {
            HasMap = false;
            if (tileMapGenerator != null)
            {
                tileMapGenerator.CleanUp();
            }
            MapCleanedUp?.Invoke();
        }

        /// <summary>
        /// The playable grid, without the border ring: it starts at the generator's pivot and grows
        /// up and right by the grid size in tiles.
        /// </summary>
        private Bounds calculateBounds()
        {
            var settings = tileMapGenerator.Settings;
            var mapTransform = tileMapGenerator.transform;
            Vector3 min = mapTransform.TransformPoint(Vector3.zero);
            Vector3 max = mapTransform.TransformPoint(new Vector3(
                tileMapGenerator.gridSize.x * settings.TileSize.x,
                tileMapGenerator.gridSize.y * settings.TileSize.y, 0f));
            var bounds = new Bounds();
            bounds.SetMinMax(new Vector3(Mathf.Min(min.x, max.x), Mathf.Min(min.y, max.y), 0f),
                new Vector3(Mathf.Max(min.x, max.x), Mathf.Max(min.y, max.y), 0f));
            return bounds;
        }

        private void resizePlayableArea()
        {
            if (playableArea == null)
            {
                return;
            }

            var size = MapBounds.size;
            playableArea.SetSizeWithCurrentAnchors(RectTransform.Axis.Horizontal, size.x);
            playableArea.SetSizeWithCurrentAnchors(RectTransform.Axis.Vertical, size.y);
            var pivot = playableArea.pivot;
            playableArea.position = new Vector3(MapBounds.min.x + pivot.x * size.x,
                MapBounds.min.y + pivot.y * size.y, playableArea.position.z);
        }

        /// <summary>
        /// The survivors arrive from the base above the map: on the road tile of the top row whose
        /// road leads up off the map, the one nearest the middle; without one, on the highest road
        /// tile nearest the middle; without any, the middle of the top row.
        /// </summary>
        private Vector3 findSurvivorSpawnPosition()
        {
            // The factory's squad comes in, and gets out again, at its escape point.
            var escapePoint = tileMapGenerator.GetComponentInChildren<FactoryEscapePoint>();
            if (escapePoint != null)
            {
                return escapePoint.transform.position;
            }

            var settings = tileMapGenerator.Settings;
            var topRow = (int)tileMapGenerator.gridSize.y - 1;
            var middle = (tileMapGenerator.gridSize.x - 1) * 0.5f;
            var topTiles = tileMapGenerator.PlayableTiles.Where(t => (int)t.pos.y == topRow).ToList();

            // The placed tiles' own roads: the border ring joins every edge facing it, road or not.
            var entryTile = topTiles
                .Where(t => t.Representation.Connections.Any(c => c.direction == Direction.Up && c.connectionType == ConnectionType.Road))
                .OrderBy(t => Mathf.Abs(t.pos.x - middle))
                .FirstOrDefault();
            entryTile ??= tileMapGenerator.PlayableTiles
                .Where(t => t.Representation.Connections.Any(c => c.connectionType == ConnectionType.Road))
                .OrderByDescending(t => t.pos.y)
                .ThenBy(t => Mathf.Abs(t.pos.x - middle))
                .FirstOrDefault();

            var cell = entryTile != null ? entryTile.pos : new Vector2(middle, Mathf.Max(topRow, 0));
            return tileMapGenerator.transform.TransformPoint(new Vector3(
                (cell.x + 0.5f) * settings.TileSize.x,
                (cell.y + 0.5f) * settings.TileSize.y, 0f));
        }
    }
}
