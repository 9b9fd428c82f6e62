/// <summary>
/// Squad-wide helpers for the survivors' targeting.
/// </summary>
public static class TacticHelpers
{
    /// <summary>
    /// Makes every living survivor pick its target anew, e.g. after a power changed the field.
    /// </summary>
    public static void ForceTargetReEvaluationOfCharacters()
    {
        foreach (var survivor in GameObjectSingleton<SurvivorManager>.Instance.AliveSurvivorsInTeam)
        {
            if (survivor == null || survivor.Equals(null))
                continue;
            survivor.ReEvaluateTarget();
        }
    }
}
