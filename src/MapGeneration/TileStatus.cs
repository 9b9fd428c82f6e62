namespace MapGeneration
{
    /// <summary>
    /// Placement state of a grid cell: Open cells may receive a tile, Occupied ones hold one.
    /// </summary>
    public enum TileStatus
    {
        Unknown,
        Open,
        Occupied
    }
}
