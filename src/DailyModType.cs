/// <summary>
/// Classifies an IDailyModifier's ModType as positive, neutral or negative.
/// </summary>
public enum DailyModType
{
	Positive,
	Neutral,
	Negative
}
