/// <summary>
/// Marks a damagable that bullets pass through instead of stopping at.
/// </summary>
public interface IPierceable
{
}
