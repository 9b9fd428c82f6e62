/// <summary>
/// Damageable unit that also exposes a float Priority.
/// </summary>
public interface IUnit : IDamagable
{
	float Priority { get; }
}
