/*
 * Asset holding the room definitions that RoomManager reads through Objects<RoomDefinition>().
 */
using UnityEngine;

[CreateAssetMenu(menuName = "RA/Base Door List")]
public class RoomList : AbstractScriptableObjectDatabase
{
}
