/*
 * Asset type holding the multiplier objects that RunRater reads through Objects.
 */
using UnityEngine;

[CreateAssetMenu(
	fileName = "RunMultiplierList",
	menuName = "ScriptableObjects/RunMultiplierList",
	order = 1
)]
public class RunMultiplierList : AbstractScriptableObjectDatabase
{
}
