/// <summary>
/// Exposes the DamageType that an implementer uses.
/// </summary>
public interface IDamageTypable
{
	DamageType DamageType { get; }
}
