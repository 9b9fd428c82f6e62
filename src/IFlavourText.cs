/// <summary>
/// Exposes one flavour text string.
/// </summary>
public interface IFlavourText
{
	string FlavourText { get; }
}
