/// <summary>
/// Seven factory item kinds, Cow through Packet, numbered 0 to 6.
/// </summary>
public enum FactoryItemType
{
	Cow,
	Slime,
	Toast,
	Salad,
	Burger,
	Potato,
	Packet
}
