/// <summary>
/// Anything that can be named as the source of a Damage.
/// </summary>
public interface IDamageDealer
{
}
