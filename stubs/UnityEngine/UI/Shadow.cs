// Unity engine stand-in: UnityEngine.UI.BaseMeshEffect, Shadow and Outline (plain stand-in: keep the effect colour and distance).
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    public abstract partial class BaseMeshEffect : UIBehaviour
    {
        protected BaseMeshEffect()
        {
        }

        protected Graphic graphic => GetComponent<Graphic>();
    }

    public partial class Shadow : BaseMeshEffect
    {
        [SerializeField] private Color m_EffectColor = new Color(0f, 0f, 0f, 0.5f);
        [SerializeField] private Vector2 m_EffectDistance = new Vector2(1f, -1f);

        protected Shadow()
        {
        }

        public Color effectColor
        {
            get => m_EffectColor;
            set => m_EffectColor = value;
        }

        public Vector2 effectDistance
        {
            get => m_EffectDistance;
            // Unlike Unity, this setter neither clamps to ±600 nor redraws the mesh.
            set => m_EffectDistance = value;
        }
    }

    public partial class Outline : Shadow
    {
        protected Outline()
        {
        }
    }
}
