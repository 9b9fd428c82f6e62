using System;
using Rewired;
using UnityEngine;

/// <summary>
/// Knows the button glyph of each button function for keyboard/mouse and for controllers, and
/// writes them as inline TextMeshPro sprites. Raises GlyphsChanged when the player switches between
/// the two.
/// </summary>
public class GlyphManager : GameObjectSingleton<GlyphManager>
{
    [Serializable]
    public class GlyphEntry
    {
        public ButtonFunction function;
        public string keyboardGlyph;
        public string joystickGlyph;
        public Color keyboardColor = Color.white;
        public Color joystickColor = Color.white;
    }

    [SerializeField] private GlyphEntry[] glyphs = new GlyphEntry[0];
    [SerializeField] private string keyboardSpriteAsset;
    [SerializeField] private string joystickSpriteAsset;

    private InputInformation inputInformation;
    private bool usingJoystick;

    public event Action GlyphsChanged;

    public bool UsingJoystick => usingJoystick;

    protected override void OnEnable()
    {
        base.OnEnable();
        inputInformation = GameObjectSingleton<InputInformation>.Instance;
        inputInformation.OnNewActiveController += OnNewActiveController;
        // The device InputInformation has settled on; none yet counts as the keyboard, as it does there.
        usingJoystick = inputInformation.ActiveController?.type == ControllerType.Joystick;
    }

    protected override void OnDisable()
    {
        base.OnDisable();
        if (inputInformation != null)
        {
            inputInformation.OnNewActiveController -= OnNewActiveController;
        }
    }

    private void OnNewActiveController(Controller controller)
    {
        var joystick = controller != null && controller.type == ControllerType.Joystick;
        if (joystick == usingJoystick)
        {
            return;
        }

        usingJoystick = joystick;
        GlyphsChanged?.Invoke();
    }

    /// <summary>
    /// Inline sprite of the function's button on the current device; a function without a glyph
    /// gives its localized name in brackets.
    /// </summary>
    public string GetInline(ButtonFunction function)
    {
        var entry = find(function);
        var glyph = entry == null ? null : (usingJoystick ? entry.joystickGlyph : entry.keyboardGlyph);
        if (string.IsNullOrEmpty(glyph))
        {
            return "[" + Loca.Get("glyphs/" + function).ToUpper() + "]";
        }

        return GetInline(glyph);
    }

    /// <summary>
    /// Inline sprite of a glyph by name, from the sprite asset of the current device.
    /// </summary>
    public string GetInline(string glyphName)
    {
        var asset = usingJoystick ? joystickSpriteAsset : keyboardSpriteAsset;
        if (string.IsNullOrEmpty(asset))
        {
            return $"<sprite name=\"{glyphName}\">";
        }

        return $"<sprite=\"{asset}\" name=\"{glyphName}\">";
    }

    public Color GetColor(ButtonFunction function)
    {
        var entry = find(function);
        if (entry == null)
        {
            return Color.white;
        }

        return usingJoystick ? entry.joystickColor : entry.keyboardColor;
    }

    private GlyphEntry find(ButtonFunction function)
    {
        foreach (var entry in glyphs)
        {
            if (entry != null && entry.function == function)
            {
                return entry;
            }
        }

        return null;
    }
}
