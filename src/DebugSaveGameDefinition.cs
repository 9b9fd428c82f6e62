/*
 * Empty asset type, created from the Debug/Save Game Definition menu.
 */
using UnityEngine;

[CreateAssetMenu(menuName = "Debug/Save Game Definition")]
public class DebugSaveGameDefinition : ScriptableObject {
	
}
