/*
 * An empty AbstractScriptableObjectDatabase subclass with an asset creation menu entry.
 */
using UnityEngine;

[CreateAssetMenu(menuName = "RA/Special Power List")]
public class SpecialPowerList : AbstractScriptableObjectDatabase {}
