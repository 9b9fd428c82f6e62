/// <summary>
/// Stages of the scripted first run, in the order they are played. The first base visit is the
/// tutorial's initial stage: its mission choice offers the first tutorial missions.
/// </summary>
public enum TutorialState
{
    FirstBase,
    Initial = FirstBase,
    FirstMap,
    SecondBase,
    SecondMap,
    BusBreakdown
}
