/// <summary>
/// Read-write float effect radius property.
/// </summary>
public interface IEffectRadius
{
	float EffectRadius { get; set; }
}
