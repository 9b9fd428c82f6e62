/*
 * An empty database subclass that can be created from the asset menu. Loading looks up weapon
 * types by GUID in it.
 */
using System;
using UnityEngine;

[CreateAssetMenu(menuName = "RA/Weapon Type List")]
public class WeaponTypeList : AbstractScriptableObjectDatabase
{
}
