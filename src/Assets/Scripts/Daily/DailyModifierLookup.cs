/*
 * Declares a scriptable-object database type for daily modifiers that adds no members of its own.
 */
namespace Assets.Scripts.Daily
{
    public class DailyModifierLookup : AbstractScriptableObjectDatabase
    {
        
    }
}
