// Unity engine stand-in: URP Light2D, its light values kept and reported back; nothing is lit (plain stand-in).
namespace UnityEngine.Rendering.Universal
{
    public partial class Light2D : Behaviour
    {
        public enum LightType
        {
            Parametric = 0,
            Freeform = 1,
            Sprite = 2,
            Point = 3,
            Global = 4
        }

        [SerializeField] private LightType lightTypeValue = LightType.Point;
        [SerializeField] private Color lightColor = Color.white;
        [SerializeField] private float lightIntensity = 1f;
        [SerializeField] private float innerRadius;
        [SerializeField] private float outerRadius = 1f;
        [SerializeField] private float innerAngle = 360f;
        [SerializeField] private float outerAngle = 360f;
        [SerializeField] private float falloff = 0.5f;
        [SerializeField] private float volumeIntensity;
        [SerializeField] private bool volumeEnabled;
        [SerializeField] private bool shadows;
        [SerializeField] private float shadowStrength = 0.75f;
        [SerializeField] private int order;
        [SerializeField] private int blendStyle;
        [SerializeField] private Sprite cookie;

        public LightType lightType
        {
            get => lightTypeValue;
            set => lightTypeValue = value;
        }

        public Color color
        {
            get => lightColor;
            set => lightColor = value;
        }

        public float intensity
        {
            get => lightIntensity;
            set => lightIntensity = value;
        }

        public float pointLightInnerRadius
        {
            get => innerRadius;
            set => innerRadius = value;
        }

        public float pointLightOuterRadius
        {
            get => outerRadius;
            set => outerRadius = value;
        }

        public float pointLightInnerAngle
        {
            get => innerAngle;
            set => innerAngle = value;
        }

        public float pointLightOuterAngle
        {
            get => outerAngle;
            set => outerAngle = value;
        }

        public float falloffIntensity
        {
            get => falloff;
            set => falloff = value;
        }

        public float volumeOpacity
        {
            get => volumeIntensity;
            set => volumeIntensity = value;
        }

        public bool volumetricEnabled
        {
            get => volumeEnabled;
            set => volumeEnabled = value;
        }

        public bool shadowsEnabled
        {
            get => shadows;
            set => shadows = value;
        }

        public float shadowIntensity
        {
            get => shadowStrength;
            set => shadowStrength = value;
        }

        public int lightOrder
        {
            get => order;
            set => order = value;
        }

        public int blendStyleIndex
        {
            get => blendStyle;
            set => blendStyle = value;
        }

        public Sprite lightCookieSprite
        {
            get => cookie;
            set => cookie = value;
        }
    }
}

namespace UnityEngine.Experimental.Rendering.Universal
{
    public partial class Light2D : UnityEngine.Rendering.Universal.Light2D
    {
    }
}
