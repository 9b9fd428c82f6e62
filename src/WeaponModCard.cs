using TMPro;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// A simple representation for a weapon mod.
/// </summary>
public class WeaponModCard : AbstractCardRepresentation
{
    [SerializeField] TextMeshProUGUI descriptionField = default;
    [SerializeField] Image backgroundField = default;

    /// <summary>
    /// The represented mod.
    /// </summary>
    public WeaponModSpec Mod { get; set; }

    /// <summary>
    /// Sets this card to represent a specific mod.
    /// </summary>
    /// <param name="mod">The mod specification to represent</param>
    public void SetMod(WeaponModSpec mod)
    {
        Mod = mod;

        // The title goes into missionTitleField, a field this class does not declare; it comes
        // from the base card representation.
        missionTitleField.text = mod.ModFactory.ModName;
        descriptionField.text = mod.ModFactory.ModDescription(mod.ModInputs);
        backgroundField.sprite = mod.ModFactory.Icon;
    }
}
