using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace MapGeneration
{
    /// <summary>
    /// One cell of the generation grid: its status, its edges and the tile prefab chosen for it.
    /// </summary>
    public class Tile
    {
        public Vector2 pos;
        public TileStatus Status;
        public List<Connection> Connections = new();

        /// <summary>
        /// Prefabs already tried here; a rollback to this cell picks a different one.
        /// </summary>
        public List<TilePrefab> Blacklist = new();

        public TilePrefab Representation;
        public TilePrefab QueuedRepresentation;
        public Vector3 QueuedWorldPosition;

        private static readonly Direction[] AllDirections = { Direction.Up, Direction.Down, Direction.Left, Direction.Right };

        public Tile(Vector2 pos)
        {
            this.pos = pos;
            ResetTile();
        }

        /// <summary>
        /// Empties the cell again: open, with an unconstrained edge on every side. The blacklist and
        /// the spawned representation are left to the caller.
        /// </summary>
        public void ResetTile()
        {
            Status = TileStatus.Open;
            Connections = AllDirections.Select(t => new Connection(this, t, ConnectionType.Anything)).ToList();
        }

        /// <summary>
        /// Takes the edges of the prefab placed here, a side the prefab leaves out counting as
        /// Anything; the neighbours are linked when the surrounding cells are opened.
        /// </summary>
        public void SetupNeededConnections(TilePrefab prefab)
        {
            Connections = new List<Connection>();
            foreach (Direction direction in AllDirections)
            {
                var specification = prefab.Connections?.FirstOrDefault(t => t.direction == direction);
                var type = specification != null ? specification.connectionType : ConnectionType.Anything;
                Connections.Add(new Connection(this, direction, type));
            }
        }

        public Connection[] GetRoadConnections()
        {
            return Connections.Where(t => t.connectionType == ConnectionType.Road).ToArray();
        }

        /// <summary>
        /// Edges that lead to a neighbour still waiting for a tile.
        /// </summary>
        public IEnumerable<Connection> GetOpenConnections()
        {
            return Connections.Where(t => t.ConnectedTile != null && t.ConnectedTile.Status == TileStatus.Open);
        }

        public IEnumerable<Connection> GetOpenRoadConnections()
        {
            return GetOpenConnections().Where(t => t.connectionType == ConnectionType.Road);
        }
    }
}
