/// <summary>
/// Unlocks once a subclass calls SuccessfulRun. Initialize runs only on the first wave start of the
/// instance's lifetime, and achieved is never reset because Cleanup is empty.
/// </summary>
public abstract class AbstractWinRunAchievement : AbstractGameplayAchievement
{
    protected bool achieved;
    protected bool initialized;

    protected abstract void Initialize();

    protected override void Gameplaystarted()
    {
        if (!initialized)
        {
            Initialize();
            initialized = true;
        }
    }

    protected override void Cleanup() { }

    protected void SuccessfulRun()
    {
        achieved = true;
        CheckAchievement();
    }

    public override void CheckAchievement()
    {
        if (achieved)
        {
            Unlocked = true;
        }
    }
}
