/*
 * Asset menu entry for an AbstractScriptableObjectDatabase subclass that adds no members.
 */
using UnityEngine;

[CreateAssetMenu(menuName = "RA/Achievement List")]
public class AchievementList : AbstractScriptableObjectDatabase
{
}
