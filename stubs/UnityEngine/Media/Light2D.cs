// Unity engine stand-in: URP Light2D, its light values kept and reported back; nothing is lit (plain stand-in).
namespace UnityEngine.Rendering.Universal
{
    public partial class Light2D : Behaviour
    {
        [SerializeField] private Color lightColor = Color.white;
        [SerializeField] private float innerRadius;
        [SerializeField] private float outerRadius = 1f;
        [SerializeField] private float innerAngle = 360f;
        [SerializeField] private float outerAngle = 360f;

        public Color color
        {
            get => lightColor;
            set => lightColor = value;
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
    }
}

namespace UnityEngine.Experimental.Rendering.Universal
{
    public partial class Light2D : UnityEngine.Rendering.Universal.Light2D
    {
    }
}
