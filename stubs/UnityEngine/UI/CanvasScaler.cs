// Unity engine stand-in: UnityEngine.UI.CanvasScaler (plain stand-in: keeps its scaling settings).
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    [RequireComponent(typeof(Canvas))]
    public partial class CanvasScaler : UIBehaviour
    {
        [SerializeField] private float m_ScaleFactor = 1f;
        [SerializeField] private Vector2 m_ReferenceResolution = new Vector2(800f, 600f);

        protected CanvasScaler()
        {
        }

        /// <summary>
        /// Stored only here, while Unity's scaler also writes its scale onto its Canvas each
        /// update.
        /// </summary>
        public float scaleFactor
        {
            get => m_ScaleFactor;
            set => m_ScaleFactor = Mathf.Max(0.01f, value);
        }

        public Vector2 referenceResolution
        {
            get => m_ReferenceResolution;
            set => m_ReferenceResolution = value;
        }
    }
}
