// Unity engine stand-in: TrailRenderer, its settings kept and its clears counted; nothing is drawn (plain stand-in).
using System.Collections.Generic;

namespace UnityEngine
{
    public partial class TrailRenderer : Renderer
    {
        private readonly List<Vector3> points = new List<Vector3>();
        [SerializeField] private float trailTime = 5f;
        [SerializeField] private Color trailStartColor = Color.white;
        [SerializeField] private Color trailEndColor = Color.white;
        [SerializeField] private float trailEndWidth = 1f;

        public float time
        {
            get
            {
                return trailTime;
            }
            set
            {
                trailTime = value;
            }
        }

        public Color startColor
        {
            get
            {
                return trailStartColor;
            }
            set
            {
                trailStartColor = value;
            }
        }

        public Color endColor
        {
            get
            {
                return trailEndColor;
            }
            set
            {
                trailEndColor = value;
            }
        }

        public float endWidth
        {
            get
            {
                return trailEndWidth;
            }
            set
            {
                trailEndWidth = value;
            }
        }

        /// <summary>
        /// No position is ever added, so positionCount stays 0 here, unlike Unity, where the trail
        /// gains positions as its transform moves.
        /// </summary>
        public int positionCount => points.Count;

        public void Clear()
        {
            points.Clear();
        }
    }
}
