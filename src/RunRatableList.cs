/*
 * Asset type holding the point ratables that RunRater sums and tracks.
 */
using UnityEngine;

[CreateAssetMenu(
	fileName = "RunRatableList",
	menuName = "ScriptableObjects/RunRatableList",
	order = 1
)]
public class RunRatableList : AbstractScriptableObjectDatabase
{
}
