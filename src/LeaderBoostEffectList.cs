/*
 * Empty subclass of AbstractScriptableObjectDatabase, used as its own asset type.
 */
using UnityEngine;

public class LeaderBoostEffectList : AbstractScriptableObjectDatabase
{

}
