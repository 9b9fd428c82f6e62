/// <summary>
/// Exposes an IBuffAccounting instance for callers to add or read buffs.
/// </summary>
public interface IBuffAccountingProvider
{
	IBuffAccounting BuffAccounting { get; }
}
