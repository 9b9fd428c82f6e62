/*
 * Executes a BaseBranch object by having it call UpdateFromExternal.
 */
using SplatterSystem;
public class BaseBranchExecuter : AbstractExecuter<BaseBranchExecuter, BaseBranch>
{
	protected override void ExecuteObject(BaseBranch b)
	{
		b.UpdateFromExternal();
	}
}
