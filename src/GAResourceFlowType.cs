/// <summary>
/// Resource flow direction: Source (0) or Sink (1).
/// </summary>
public enum GAResourceFlowType
{
	Source,
	Sink
}
