/*
 * Same as the base tile event, but it is also offered only while the restriction reports a missing
 * item.
 */
using UnityEngine;

public class AddLootGivingFirstPassTile : AddFirstPassTileEvent
{
    [SerializeField]
    MapEventItemRestriction restriction;

    public override bool SupportedByMapSize(Vector2 mapSize) => base.SupportedByMapSize(mapSize) && restriction.IsMissingAnItem;
}
