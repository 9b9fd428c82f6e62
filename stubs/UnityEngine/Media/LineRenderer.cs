// Unity engine stand-in: LineRenderer, its points, colours and widths kept and reported back; nothing is drawn (plain stand-in).
using System;

namespace UnityEngine
{
    public enum LineAlignment
    {
        View = 0,
        TransformZ = 1
    }

    public partial class LineRenderer : Renderer
    {
        /// <summary>
        /// A new line starts with no positions here. A LineRenderer newly added in Unity starts
        /// with two.
        /// </summary>
        [SerializeField] private Vector3[] linePositions = new Vector3[0];
        [SerializeField] private bool lineUseWorldSpace = true;
        [SerializeField] private bool lineLoop;
        [SerializeField] private Color lineStartColor = Color.white;
        [SerializeField] private Color lineEndColor = Color.white;
        [SerializeField] private float lineEndWidth = 1f;
        [SerializeField] private LineAlignment lineAlignment;

        public int positionCount
        {
            get
            {
                return linePositions.Length;
            }
            set
            {
                var resized = new Vector3[Math.Max(0, value)];
                Array.Copy(linePositions, resized, Math.Min(resized.Length, linePositions.Length));
                linePositions = resized;
            }
        }

        /// <summary>
        /// An index outside 0 to positionCount minus 1 throws IndexOutOfRangeException here. Unity
        /// logs an out-of-bounds error instead.
        /// </summary>
        public void SetPosition(int index, Vector3 position)
        {
            linePositions[index] = position;
        }

        public bool loop
        {
            get
            {
                return lineLoop;
            }
            set
            {
                lineLoop = value;
            }
        }

        public Color startColor
        {
            get
            {
                return lineStartColor;
            }
            set
            {
                lineStartColor = value;
            }
        }

        public Color endColor
        {
            get
            {
                return lineEndColor;
            }
            set
            {
                lineEndColor = value;
            }
        }

        public float endWidth
        {
            get
            {
                return lineEndWidth;
            }
            set
            {
                lineEndWidth = value;
            }
        }

        public LineAlignment alignment
        {
            get
            {
                return lineAlignment;
            }
            set
            {
                lineAlignment = value;
            }
        }

        internal override Bounds LocalBoundsInternal
        {
            get
            {
                if (linePositions.Length == 0)
                {
                    return base.LocalBoundsInternal;
                }
                var b = new Bounds(linePositions[0], Vector3.zero);
                foreach (var p in linePositions)
                {
                    b.Encapsulate(p);
                }
                if (lineUseWorldSpace && transform != null)
                {
                    b.center = transform.InverseTransformPoint(b.center);
                }
                return b;
            }
        }
    }
}
