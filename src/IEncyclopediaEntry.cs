/*
 * Encyclopedia entry contract: id, icon sprite, name and description.
 */
using UnityEngine;

public interface IEncyclopediaEntry
{
	string Id { get; }

	Sprite Icon { get; }

	string Name { get; }

	string Description { get; }
}
