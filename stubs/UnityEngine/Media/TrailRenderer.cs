// Unity engine stand-in: TrailRenderer, its settings kept and its clears counted; nothing is drawn (plain stand-in).
using System.Collections.Generic;

namespace UnityEngine
{
    public partial class TrailRenderer : Renderer
    {
        private readonly List<Vector3> points = new List<Vector3>();
        [SerializeField] private float trailTime = 5f;
        [SerializeField] private bool trailEmitting = true;
        [SerializeField] private bool trailAutodestruct;
        [SerializeField] private float trailMinVertexDistance = 0.1f;
        [SerializeField] private Color trailStartColor = Color.white;
        [SerializeField] private Color trailEndColor = Color.white;
        [SerializeField] private float trailStartWidth = 1f;
        [SerializeField] private float trailEndWidth = 1f;
        [SerializeField] private float trailWidthMultiplier = 1f;

        public int clearCount { get; private set; }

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

        public bool emitting
        {
            get
            {
                return trailEmitting;
            }
            set
            {
                trailEmitting = value;
            }
        }

        public bool autodestruct
        {
            get
            {
                return trailAutodestruct;
            }
            set
            {
                trailAutodestruct = value;
            }
        }

        public float minVertexDistance
        {
            get
            {
                return trailMinVertexDistance;
            }
            set
            {
                trailMinVertexDistance = value;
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

        public float startWidth
        {
            get
            {
                return trailStartWidth;
            }
            set
            {
                trailStartWidth = value;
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

        public float widthMultiplier
        {
            get
            {
                return trailWidthMultiplier;
            }
            set
            {
                trailWidthMultiplier = value;
            }
        }

        public int positionCount => points.Count;

        public Vector3 GetPosition(int index)
        {
            return points[index];
        }

        public void AddPosition(Vector3 position)
        {
            points.Add(position);
        }

        public void Clear()
        {
            points.Clear();
            clearCount++;
        }
    }
}
