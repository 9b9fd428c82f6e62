/*
 * Database asset of base items, created from the RA asset menu.
 */
using UnityEngine;

[CreateAssetMenu(menuName = "RA/Base Equip List")]
public class BaseItemList : AbstractScriptableObjectDatabase
{
}
