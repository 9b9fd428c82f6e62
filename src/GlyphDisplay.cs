using System;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Shows the glyph of a button function next to a button and tints the button's background in the
/// glyph's colour; follows switches between keyboard and controller.
/// </summary>
public class GlyphDisplay : MonoBehaviour
{
    [SerializeField] private ButtonFunction buttonFunction;
    [SerializeField] private TMP_Text glyphText;
    [SerializeField] private GameObject glyphObject;
    [SerializeField] private Image background;
    [SerializeField] private bool disableGlyph;

    private GlyphManager glyphManager;

    public event Action<Color> OnBackgroundColorChanged;

    /// <summary>
    /// Hides the glyph, for buttons whose action is not available right now.
    /// </summary>
    public bool DisableGlyph
    {
        get => disableGlyph;
        set
        {
            disableGlyph = value;
            Refresh();
        }
    }

    public ButtonFunction ButtonFunction
    {
        get => buttonFunction;
        set
        {
            buttonFunction = value;
            Refresh();
        }
    }

    private void OnEnable()
    {
        glyphManager = GameObjectSingleton<GlyphManager>.Instance;
        glyphManager.GlyphsChanged += Refresh;
        Refresh();
    }

    private void OnDisable()
    {
        if (glyphManager != null)
        {
            glyphManager.GlyphsChanged -= Refresh;
        }
    }

    public void Refresh()
    {
        if (glyphObject != null)
        {
            glyphObject.SetActive(!disableGlyph);
        }

        if (glyphManager == null)
        {
            return;
        }

        if (glyphText != null)
        {
            glyphText.text = disableGlyph ? string.Empty : glyphManager.GetInline(buttonFunction);
        }

        var color = glyphManager.GetColor(buttonFunction);
        if (background != null)
        {
            background.color = color;
        }

        OnBackgroundColorChanged?.Invoke(color);
    }
}
