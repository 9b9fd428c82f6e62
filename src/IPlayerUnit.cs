/// <summary>
/// A unit on the player's side, which enemies look for and attack.
/// </summary>
public interface IPlayerUnit : IUnit
{
}
