/// <summary>
/// Stages of the scripted first run, in the order they are played.
/// </summary>
public enum TutorialState
{
    Initial,
    FirstBase,
    FirstMap,
    SecondBase,
    SecondMap,
    BusBreakdown
}
