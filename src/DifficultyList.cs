/// <summary>
/// Empty subclass of AbstractScriptableObjectDatabase; all its behavior comes from that base.
/// </summary>
public class DifficultyList : AbstractScriptableObjectDatabase
{
}
