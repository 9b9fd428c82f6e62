/// <summary>
/// A zombie that only roams the map between random reachable spots and leaves nothing behind; the
/// truck runs it over.
/// </summary>
public class WanderingZombie : TreasureZombie
{
    protected override void OnDeath()
    {
    }
}
