/// <summary>
/// Read-write flag named IgnoreFilter.
/// </summary>
public interface IIgnorableFilter
{
	bool IgnoreFilter { get; set; }
}
