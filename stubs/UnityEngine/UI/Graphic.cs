// Unity engine stand-in: UnityEngine.UI.Graphic and MaskableGraphic (plain stand-in: keep colour, material and raycast settings; nothing is drawn).
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    [RequireComponent(typeof(RectTransform))]
    [RequireComponent(typeof(CanvasRenderer))]
    public abstract partial class Graphic : UIBehaviour
    {
        [SerializeField] protected Material m_Material;
        [SerializeField] private Color m_Color = Color.white;
        [SerializeField] private bool m_RaycastTarget = true;

        protected Graphic()
        {
        }

        public virtual Color color
        {
            get => m_Color;
            set
            {
                if (m_Color != value)
                {
                    m_Color = value;
                }
            }
        }

        public virtual bool raycastTarget
        {
            get => m_RaycastTarget;
            set => m_RaycastTarget = value;
        }

        public virtual Material defaultMaterial => null;

        public virtual Material material
        {
            get => m_Material != null ? m_Material : defaultMaterial;
            set
            {
                if (m_Material != value)
                {
                    m_Material = value;
                }
            }
        }

        public CanvasRenderer canvasRenderer
        {
            get
            {
                var cr = GetComponent<CanvasRenderer>();
                if (cr == null)
                {
                    cr = gameObject.AddComponent<CanvasRenderer>();
                }
                return cr;
            }
        }

        public Canvas canvas => GetComponentInParent<Canvas>();

        public RectTransform rectTransform => transform as RectTransform;

        /// <summary>
        /// Always -1 in this stub, while Unity reports the canvasRenderer's absolute depth, which
        /// is -1 only while the graphic is not rendered.
        /// </summary>
        public int depth => -1;

        public virtual void SetNativeSize()
        {
        }

        public virtual void CrossFadeColor(Color targetColor, float duration, bool ignoreTimeScale, bool useAlpha)
        {
            CrossFadeColor(targetColor, duration, ignoreTimeScale, useAlpha, true);
        }

        /// <summary>
        /// Sets the colour at once and ignores duration and ignoreTimeScale, while Unity tweens it
        /// over duration.
        /// </summary>
        public virtual void CrossFadeColor(Color targetColor, float duration, bool ignoreTimeScale, bool useAlpha, bool useRGB)
        {
            var current = canvasRenderer.GetColor();
            var c = new Color(useRGB ? targetColor.r : current.r, useRGB ? targetColor.g : current.g, useRGB ? targetColor.b : current.b, useAlpha ? targetColor.a : current.a);
            canvasRenderer.SetColor(c);
        }

        /// <summary>
        /// Sets the alpha at once, while Unity fades it over duration.
        /// </summary>
        public virtual void CrossFadeAlpha(float alpha, float duration, bool ignoreTimeScale)
        {
            canvasRenderer.SetAlpha(alpha);
        }
    }

    public abstract partial class MaskableGraphic : Graphic
    {
        protected MaskableGraphic()
        {
        }
    }
}
