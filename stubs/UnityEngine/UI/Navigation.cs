// Unity engine stand-in: UnityEngine.UI.Navigation and ColorBlock, the settings structs of a Selectable (working replacement).
using System;

namespace UnityEngine.UI
{
    [Serializable]
    public partial struct Navigation : IEquatable<Navigation>
    {
        [Flags]
        public enum Mode
        {
            None = 0,
            Horizontal = 1,
            Vertical = 2,
            Automatic = 3,
            Explicit = 4
        }

        [SerializeField] private Mode m_Mode;
        [SerializeField] private Selectable m_SelectOnUp;
        [SerializeField] private Selectable m_SelectOnDown;
        [SerializeField] private Selectable m_SelectOnLeft;
        [SerializeField] private Selectable m_SelectOnRight;

        public Mode mode
        {
            get => m_Mode;
            set => m_Mode = value;
        }

        public Selectable selectOnUp
        {
            get => m_SelectOnUp;
            set => m_SelectOnUp = value;
        }

        public Selectable selectOnDown
        {
            get => m_SelectOnDown;
            set => m_SelectOnDown = value;
        }

        public Selectable selectOnLeft
        {
            get => m_SelectOnLeft;
            set => m_SelectOnLeft = value;
        }

        public Selectable selectOnRight
        {
            get => m_SelectOnRight;
            set => m_SelectOnRight = value;
        }

        public static Navigation defaultNavigation => new Navigation { m_Mode = Mode.Automatic };

        /// <summary>
        /// Compares the selectables by reference, while Unity uses UnityEngine.Object's ==, so a
        /// destroyed selectable matches null there but not here.
        /// </summary>
        public bool Equals(Navigation other)
        {
            return mode == other.mode && ReferenceEquals(selectOnUp, other.selectOnUp) && ReferenceEquals(selectOnDown, other.selectOnDown) && ReferenceEquals(selectOnLeft, other.selectOnLeft) && ReferenceEquals(selectOnRight, other.selectOnRight);
        }
    }

    [Serializable]
    public partial struct ColorBlock : IEquatable<ColorBlock>
    {
        [SerializeField] private Color m_NormalColor;
        [SerializeField] private Color m_HighlightedColor;
        [SerializeField] private Color m_PressedColor;
        [SerializeField] private Color m_SelectedColor;
        [SerializeField] private Color m_DisabledColor;
        [SerializeField] private float m_ColorMultiplier;
        [SerializeField] private float m_FadeDuration;

        public Color normalColor
        {
            get => m_NormalColor;
            set => m_NormalColor = value;
        }

        public Color highlightedColor
        {
            get => m_HighlightedColor;
            set => m_HighlightedColor = value;
        }

        public Color pressedColor
        {
            get => m_PressedColor;
            set => m_PressedColor = value;
        }

        public Color selectedColor
        {
            get => m_SelectedColor;
            set => m_SelectedColor = value;
        }

        public Color disabledColor
        {
            get => m_DisabledColor;
            set => m_DisabledColor = value;
        }

        public float colorMultiplier
        {
            get => m_ColorMultiplier;
            set => m_ColorMultiplier = value;
        }

        public float fadeDuration
        {
            get => m_FadeDuration;
            set => m_FadeDuration = value;
        }

        /// <summary>
        /// Unity builds these defaults from Color32 byte values, so its colours differ from these
        /// rounded decimals by less than 0.01 per channel.
        /// </summary>
        public static ColorBlock defaultColorBlock => new ColorBlock
        {
            m_NormalColor = new Color(1f, 1f, 1f, 1f),
            m_HighlightedColor = new Color(0.96f, 0.96f, 0.96f, 1f),
            m_PressedColor = new Color(0.78f, 0.78f, 0.78f, 1f),
            m_SelectedColor = new Color(0.96f, 0.96f, 0.96f, 1f),
            m_DisabledColor = new Color(0.78f, 0.78f, 0.78f, 0.5f),
            m_ColorMultiplier = 1f,
            m_FadeDuration = 0.1f
        };

        public bool Equals(ColorBlock other)
        {
            return normalColor == other.normalColor && highlightedColor == other.highlightedColor && pressedColor == other.pressedColor && selectedColor == other.selectedColor && disabledColor == other.disabledColor && colorMultiplier == other.colorMultiplier && fadeDuration == other.fadeDuration;
        }
    }
}
