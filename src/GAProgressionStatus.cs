/// <summary>
/// Progression states Start, Fail and Complete, numbered 0 to 2.
/// </summary>
public enum GAProgressionStatus
{
	Start,
	Fail,
	Complete
}
