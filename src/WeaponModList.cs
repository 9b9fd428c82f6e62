/// <summary>
/// An empty database subclass. Loading looks up weapon mod factories by GUID in it.
/// </summary>
public class WeaponModList : AbstractScriptableObjectDatabase
{
}
