/// <summary>
/// Mission flag telling whether the mission is Activatable.
/// </summary>
public interface ILockableMission
{
	bool Activatable { get; }
}
