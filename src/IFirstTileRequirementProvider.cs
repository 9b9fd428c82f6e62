/*
 * Supplies a list of FirstPassTile entries named RequiredTiles.
 */
using System.Collections.Generic;

public interface IFirstTileRequirementProvider
{
	List<FirstPassTile> RequiredTiles { get; }
}
