// Unity engine stand-in: UnityEngine.UI.ScrollRect; normalized positions move the content against the viewport (working replacement; no dragging or inertia).
using System;
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    public partial class ScrollRect : UIBehaviour
    {
        [Serializable]
        public partial class ScrollRectEvent : UnityEvent<Vector2>
        {
        }

        [SerializeField] private RectTransform m_Content;
        [SerializeField] private RectTransform m_Viewport;
        [SerializeField] private bool m_Vertical = true;
        [NonSerialized] private ScrollRectEvent m_OnValueChanged = new ScrollRectEvent();

        [NonSerialized] private Vector2 m_Velocity;
        private Vector2 storedPosition;

        protected ScrollRect()
        {
        }

        public RectTransform content
        {
            get => m_Content;
            set => m_Content = value;
        }

        public RectTransform viewport
        {
            get => m_Viewport;
            set => m_Viewport = value;
        }

        public bool vertical
        {
            get => m_Vertical;
            set => m_Vertical = value;
        }

        public ScrollRectEvent onValueChanged
        {
            get => m_OnValueChanged;
            set => m_OnValueChanged = value;
        }

        public Vector2 velocity
        {
            get => m_Velocity;
            set => m_Velocity = value;
        }

        protected RectTransform viewRect => m_Viewport != null ? m_Viewport : transform as RectTransform;

        public Vector2 normalizedPosition
        {
            get => new Vector2(horizontalNormalizedPosition, verticalNormalizedPosition);
            set
            {
                SetNormalizedPosition(value.x, 0);
                SetNormalizedPosition(value.y, 1);
            }
        }

        public float horizontalNormalizedPosition
        {
            get => GetNormalizedPosition(0);
            set => SetNormalizedPosition(value, 0);
        }

        public float verticalNormalizedPosition
        {
            get => GetNormalizedPosition(1);
            set => SetNormalizedPosition(value, 1);
        }

        private bool ContentBounds(out Rect contentRect, out Rect view)
        {
            contentRect = default(Rect);
            view = default(Rect);
            var v = viewRect;
            if (m_Content == null || v == null)
            {
                return false;
            }
            view = v.rect;
            var corners = new Vector3[4];
            m_Content.GetWorldCorners(corners);
            var min = new Vector2(float.MaxValue, float.MaxValue);
            var max = new Vector2(float.MinValue, float.MinValue);
            foreach (var corner in corners)
            {
                var p = v.InverseTransformPoint(corner);
                min = Vector2.Min(min, p);
                max = Vector2.Max(max, p);
            }
            contentRect = Rect.MinMaxRect(min.x, min.y, max.x, max.y);
            return true;
        }

        private float GetNormalizedPosition(int axis)
        {
            if (!ContentBounds(out var contentRect, out var view))
            {
                return storedPosition[axis];
            }
            float hidden = contentRect.size[axis] - view.size[axis];
            // When the content fits the view, this returns the last value set (zero at first),
            // while Unity returns 1 or 0 depending on whether the view's lower edge lies above the
            // content's.
            if (hidden <= 0f)
            {
                return storedPosition[axis];
            }
            return (view.min[axis] - contentRect.min[axis]) / hidden;
        }

        private void SetNormalizedPosition(float value, int axis)
        {
            float old = GetNormalizedPosition(axis);
            // Velocity is left unchanged here, while Unity sets the velocity on this axis to zero
            // when it moves the content.
            storedPosition[axis] = value;
            if (ContentBounds(out var contentRect, out var view))
            {
                float hidden = contentRect.size[axis] - view.size[axis];
                if (hidden > 0f)
                {
                    float wantedMin = view.min[axis] - value * hidden;
                    float shift = wantedMin - contentRect.min[axis];
                    var delta = Vector3.zero;
                    delta[axis] = shift;
                    m_Content.position += viewRect.TransformVector(delta);
                }
            }
            // Fires onValueChanged straight from the setter whenever the value changes, even if
            // the content could not move, while Unity raises it in LateUpdate once the content has
            // actually moved.
            if (!Mathf.Approximately(old, value))
            {
                m_OnValueChanged.Invoke(normalizedPosition);
            }
        }
    }
}
