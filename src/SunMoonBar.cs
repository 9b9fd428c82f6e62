/// <summary>
/// Declares no members of its own beyond AbstractHalfCircleBar.
/// </summary>
public class SunMoonBar : AbstractHalfCircleBar
{
}
