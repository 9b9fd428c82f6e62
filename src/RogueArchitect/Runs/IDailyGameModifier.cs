namespace RogueArchitect.Runs
{
    /// <summary>
    /// A daily modifier that acts during the run, switched on and off like any run modifier.
    /// </summary>
    public interface IDailyGameModifier : IDailyModifier, IRunModifier
    {
    }
}
