/// <summary>
/// Unlock states; Unseen and Hidden both equal Locked (0), so these three can't be told apart.
/// </summary>
public enum EncyclopediaUnlockState
{
	Locked,
	Unlocked,
	Seen,
	Unseen = Locked,
	Hidden = Locked
}
