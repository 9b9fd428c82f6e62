/// <summary>
/// Run-rating entry that exposes an int value and a count.
/// </summary>
public interface IRunRatingPoints : IRunRatable
{
	int Value { get; }

	int Count { get; }
}
