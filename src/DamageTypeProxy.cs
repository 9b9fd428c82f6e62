using UnityEngine;

/// <summary>
/// can be used instead of DamageType if casting needs additional functions
/// </summary>
public class DamageTypeProxy : MonoBehaviour, IDamageTypable
{
    /// <summary>
    /// Lets an object expose a damage type through IDamageTypable without being a DamageType
    /// itself.
    /// </summary>
    [SerializeField]
    private DamageType type;
    public DamageType DamageType { get => type; set => type = value; }
}
