/// <summary>
/// Unlocks once Explode is called; the static flag is shared by every instance and outlives each of
/// them.
/// </summary>
public class BananaAchievement : AbstractAchievement
{
    public static bool exploded;

    public void Explode()
    {
        exploded = true;
        CheckAchievement();
    }

    public override void CheckAchievement()
    {
        if (exploded)
        {
            Unlocked = true;
        }
    }
}
