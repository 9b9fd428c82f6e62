using UnityEngine;

/// <summary>
/// Database of every character skin asset.
/// </summary>
[CreateAssetMenu(menuName = "RA/Character Skin List")]
public class AvailableCharacterSkins : AbstractScriptableObjectDatabase
{
}
