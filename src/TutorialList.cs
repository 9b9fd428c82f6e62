/*
 * Asset database type that adds no members to its base.
 */
using UnityEngine;

[CreateAssetMenu(menuName = "RA/TutorialList")]
public class TutorialList : AbstractScriptableObjectDatabase
{

}
