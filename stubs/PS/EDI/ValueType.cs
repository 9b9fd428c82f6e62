// PS.EDI.EventManager stand-in: the kinds of value an event can carry (working replacement).
namespace PS.EDI.EventManager
{
    public enum ValueType
    {
        None,
        Bool,
        Int,
        Float,
        String,
        Object
    }
}
