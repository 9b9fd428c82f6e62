/// <summary>
/// Stat buffs of enemies and units; MovementSpeed is the speed factor that the movement code
/// multiplies in.
/// </summary>
public enum BuffStatType
{
    MovementSpeed = (int) BuffType.SpeedFactor
}
