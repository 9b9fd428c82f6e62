using UnityEngine;

/// <summary>
/// Marks a building that is not an ordinary house: it raises no house objective and gets no
/// house loot multipliers.
/// </summary>
public class SpecialBuilding : MonoBehaviour
{
}
