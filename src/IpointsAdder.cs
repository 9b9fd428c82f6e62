/// <summary>
/// Adds long points and returns a long result.
/// </summary>
public interface IPointsAdder
{
	long AddPoints(long points);
}
