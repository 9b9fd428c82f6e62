namespace MapGeneration
{
    /// <summary>
    /// One edge of a grid tile: its type, the tile it belongs to and the neighbour it leads to
    /// (null at the edge of the grid).
    /// </summary>
    public class Connection
    {
        public Direction direction;
        public ConnectionType connectionType;
        public Tile BaseTile;
        public Tile ConnectedTile;

        public Connection(Tile baseTile, Direction direction, ConnectionType connectionType)
        {
            BaseTile = baseTile;
            this.direction = direction;
            this.connectionType = connectionType;
        }
    }
}
