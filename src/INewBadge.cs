/// <summary>
/// Sets or clears an object's new-badge state through SetAsNew.
/// </summary>
public interface INewBadge
{
	void SetAsNew(bool isNew);
}
