/*
 * Keeps only SearchableContainers that hold at least one prefab, so empty containers and other
 * lootable types are dropped.
 */
using System.Linq;

public class LootableCarDefiner : AbstractProgressLootableDefiner
{
	public override ProgressLootable[] GetProgressLootables(ProgressLootable[] progressLootables)
	{
		return progressLootables.Where(t =>
		{
			SearchableContainer searchableContainer;
			return (searchableContainer = t as SearchableContainer) != null &&
				   searchableContainer.ContainedPrefabs.Length > 0;
		}).ToArray();
	}
}
