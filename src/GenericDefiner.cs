/*
 * Keeps only the progress lootables that have a component whose type is named by the typeName
 * string.
 */
using System.Linq;
using UnityEngine;

public class GenericDefiner : AbstractProgressLootableDefiner
{
	public override ProgressLootable[] GetProgressLootables(ProgressLootable[] progressLootables)
	{
		return progressLootables.Where(t => t.GetComponent(typeName) != null).ToArray();
	}

	[SerializeField] private string typeName;
}
