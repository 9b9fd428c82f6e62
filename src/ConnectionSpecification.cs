using System;

/// <summary>
/// The type a tile edge in one direction has.
/// </summary>
[Serializable]
public class ConnectionSpecification
{
    public ConnectionType connectionType;
    public Direction direction;

    public ConnectionSpecification()
    {
    }

    public ConnectionSpecification(ConnectionType connectionType, Direction direction)
    {
        this.connectionType = connectionType;
        this.direction = direction;
    }
}
