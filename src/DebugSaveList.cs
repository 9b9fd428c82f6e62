/*
 * Subclass of AbstractScriptableObjectDatabase that adds no members.
 */
using UnityEngine;

public class DebugSaveList : AbstractScriptableObjectDatabase {
	
}
