/// <summary>
/// Run-rating entry with a bonus multiplier and a points-to-value function.
/// </summary>
public interface IRunRatingMultiplier : IRunRatable
{
	float BonusMultiplier { get; }

	int Value(int points);
}
