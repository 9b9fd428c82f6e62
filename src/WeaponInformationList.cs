/*
 * An empty ScriptableObject database subclass that can be created from the editor's Create menu.
 */
using UnityEngine;

[CreateAssetMenu(menuName = "RA/Weapon Information List")]
public class WeaponInformationList: AbstractScriptableObjectDatabase
{

}
