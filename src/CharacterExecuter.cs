/// <summary>
/// Executer that updates a character behaviour by calling its DoUpdate.
/// </summary>
public class CharacterExecuter : AbstractExecuter<CharacterExecuter, CharacterBehaviour>
{
    protected override void ExecuteObject(CharacterBehaviour _obj)
    {
        _obj.DoUpdate();
    }
}
