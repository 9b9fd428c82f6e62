/// <summary>
/// Holds one shared RunRatingStats, created on first read of Instance; ResetInstance swaps in a
/// fresh one, InjectInstance a given one.
/// </summary>
public class RunRatingStatsFactory
{
    private static RunRatingStats _instance;

    public static RunRatingStats Instance
    {
        get
        {
            return _instance ?? (_instance = new RunRatingStats());
        }
    }

    public static void ResetInstance()
    {
        _instance = new RunRatingStats();
    }

    public static void InjectInstance(RunRatingStats ratingStats)
    {
        // Passing null makes the next Instance read create a new object.
        _instance = ratingStats;
    }
}
