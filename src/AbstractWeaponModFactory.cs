/*
 * Builds weapon mods from inspector-configured parameter ranges and produces their localized text.
 * A caller rolls one value per configured parameter with either RollParameters overload, then
 * passes the result to a subclass's CreateInstance. CreateInstance looks values up by name, so
 * rolled names must match RequiredModParameters. The ModDescription overloads format either ranges
 * or rolled values with the localized number format and feed them, in parameter order, into the
 * localized description format.
 */
using System;
using System.Linq;
using RandomNumberGeneration;
using Sirenix.OdinInspector;
using UnityEngine;

public abstract class AbstractWeaponModFactory : ScriptableObject, IScriptableObjectGUID
{
    /// <summary>
    /// Serialized but hidden from the inspector; it is only written through __SetGUID and read back
    /// through GUID.
    /// </summary>
    [SerializeField] [HideInInspector] private string guid;
    [SerializeField] private Sprite icon;
    [SerializeField] private bool isEffectMod;
    [SerializeField] private bool notShownInStats;
    [SerializeField] private string descriptionKey;
    [SerializeField] private string nameKey;
    [SerializeField] private string numberFormatKey;

    /// <summary>
    /// Odin shows the given error in the inspector whenever the modParametersValid check reports
    /// false.
    /// </summary>
    [ValidateInput("modParametersValid", "Missing mod parameter or values not set.",
        InfoMessageType.Error)]
    [SerializeField]
    private WeaponModParameter[] modParameters;

    public Sprite Icon => icon;

    public string GUID => guid;

    public void __SetGUID(string guid) { this.guid = guid; }
    public bool NotShownInStats => notShownInStats;

    public bool IsEffectMod => isEffectMod;

    public WeaponModParameter[] ModParameters => modParameters;

    /// <summary>
    /// Produces one input per configured parameter at the same index. It copies the parameter name
    /// so CreateInstance can find the value, and draws the value from Unity's global random state
    /// between minValue and maxValue.
    /// </summary>
    public WeaponModInput[] RollParameters()
    {
        var result = new WeaponModInput[modParameters.Length];
        for (var i = 0; i < modParameters.Length; i++)
        {
            var parameter = modParameters[i];
            result[i] = new WeaponModInput()
            {
                name = parameter.name,
                value = UnityEngine.Random.Range(parameter.minValue, parameter.maxValue)
            };
        }

        return result;
    }

    /// <summary>
    /// Rolls the same way as the overload above, but every value comes from the supplied generator,
    /// so results follow that generator's state rather than Unity's.
    /// </summary>
    public WeaponModInput[] RollParameters(RandomNumberGeneration.Random randomGenerator)
    {
        var result = new WeaponModInput[modParameters.Length];
        for (var i = 0; i < modParameters.Length; i++)
        {
            var parameter = modParameters[i];
            result[i] = new WeaponModInput()
            {
                name = parameter.name,
                value = randomGenerator.Next(parameter.minValue, parameter.maxValue)
            };
        }

        return result;
    }

    public virtual string
        ModDescription(WeaponModParameter[] ranges) // for showing shop and stats. Can be overwritten by implementation
    {
        var numberFormat = Loca.Get(numberFormatKey);
        // Each range becomes a bracketed pair; with a number format of {0:0}, a range of 5 to 10
        // yields [5 - 10].
        var arguments = ranges.Select(r =>
        {
            var min = string.Format(numberFormat, r.minValue);
            var max = string.Format(numberFormat, r.maxValue);
            return ("[" + min + " - " + max + "]");
        }).ToArray();

        return statFormat(arguments);
    }

    public virtual string ModDescription(WeaponModInput[] inputs, Color color)
    {
        var numberFormat = Loca.Get(numberFormatKey);
        var htmlColor = ColorUtility.ToHtmlStringRGB(color);
        // Wraps the localized number format in a rich-text color tag. ToHtmlStringRGB drops alpha,
        // so pure red with a format of {0:0} gives <color=#FF0000>{0:0}</color>.
        var colouredNumberFormat = $"<color=#{htmlColor}>{numberFormat}</color>";
        var arguments = inputs.Select(i => string.Format(colouredNumberFormat, i.value)).ToArray();

        return statFormat(arguments);
    }

    public virtual string ModDescription(WeaponModInput[] inputs) // for showing inline description
    {
        var numberFormat = Loca.Get(numberFormatKey);
        var arguments = inputs.Select(i => string.Format(numberFormat, i.value)).ToArray();

        return statFormat(arguments);
    }

    public string ModName => Loca.Get(nameKey);

    /// <summary>
    /// Shared by every ModDescription overload: the localized description text supplies
    /// placeholders {0}, {1} and so on, which receive the formatted values in parameter order.
    /// </summary>
    private string statFormat(string[] formattedValues)
    {
        var format = Loca.Get(descriptionKey);
        // The string array binds to the params object array through array covariance, so each
        // element fills its own placeholder instead of the whole array filling {0}.
        return string.Format(format, formattedValues);
    }

    /// <summary>
    /// Names that CreateInstance expects to find among the rolled inputs.
    /// </summary>
    public abstract string[] RequiredModParameters();

    public abstract IWeaponMod CreateInstance(WeaponModInput[] input);
    public abstract bool CanBeUsedMultipleTimes();
}
