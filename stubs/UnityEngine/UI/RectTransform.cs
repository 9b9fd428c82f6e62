// Unity engine stand-in: RectTransform, anchors, pivot and size over the Transform's local position (working replacement; layout groups do not move children).
using System;

namespace UnityEngine
{
    public partial class RectTransform : Transform
    {
        public enum Axis
        {
            Horizontal = 0,
            Vertical = 1
        }

        private Vector2 anchorMinValue = new Vector2(0.5f, 0.5f);
        private Vector2 anchorMaxValue = new Vector2(0.5f, 0.5f);
        private Vector2 sizeDeltaValue = new Vector2(100f, 100f);
        private Vector2 pivotValue = new Vector2(0.5f, 0.5f);

        protected RectTransform()
        {
        }

        internal override void CopyFrom(Transform other)
        {
            base.CopyFrom(other);
            if (other is RectTransform r)
            {
                anchorMinValue = r.anchorMinValue;
                anchorMaxValue = r.anchorMaxValue;
                sizeDeltaValue = r.sizeDeltaValue;
                pivotValue = r.pivotValue;
            }
        }

        private Rect ParentRect
        {
            get
            {
                var p = parent as RectTransform;
                // A RectTransform with no RectTransform parent measures against an empty rect, and
                // nothing sizes it here, while in Unity a screen-space root Canvas drives its rect
                // to the screen size.
                return p != null ? p.rect : new Rect(0f, 0f, 0f, 0f);
            }
        }

        private Vector2 AnchorReference
        {
            get
            {
                var pr = ParentRect;
                var a = new Vector2(Mathf.LerpUnclamped(anchorMinValue.x, anchorMaxValue.x, pivotValue.x), Mathf.LerpUnclamped(anchorMinValue.y, anchorMaxValue.y, pivotValue.y));
                return new Vector2(pr.x + a.x * pr.width, pr.y + a.y * pr.height);
            }
        }

        public Vector2 anchoredPosition
        {
            get
            {
                var lp = localPosition;
                return new Vector2(lp.x, lp.y) - AnchorReference;
            }
            set
            {
                var r = AnchorReference;
                localPosition = new Vector3(r.x + value.x, r.y + value.y, localPosition.z);
            }
        }

        public Vector2 anchorMin
        {
            get
            {
                return anchorMinValue;
            }
            set
            {
                var a = anchoredPosition;
                anchorMinValue = value;
                anchoredPosition = a;
            }
        }

        public Vector2 anchorMax
        {
            get
            {
                return anchorMaxValue;
            }
            set
            {
                var a = anchoredPosition;
                anchorMaxValue = value;
                anchoredPosition = a;
            }
        }

        public Vector2 pivot
        {
            get
            {
                return pivotValue;
            }
            set
            {
                var a = anchoredPosition;
                var kept = AnchoredDescendants();
                pivotValue = value;
                anchoredPosition = a;
                Reanchor(kept);
            }
        }

        public Vector2 sizeDelta
        {
            get
            {
                return sizeDeltaValue;
            }
            set
            {
                var kept = AnchoredDescendants();
                sizeDeltaValue = value;
                Reanchor(kept);
            }
        }

        // As in Unity, the children keep their anchored positions when this rect changes, so they
        // move with their anchors.
        private System.Collections.Generic.List<(RectTransform, Vector2)> AnchoredDescendants()
        {
            var kept = new System.Collections.Generic.List<(RectTransform, Vector2)>();
            for (int i = 0; i < childCount; i++)
            {
                if (GetChild(i) is RectTransform child)
                {
                    kept.Add((child, child.anchoredPosition));
                    kept.AddRange(child.AnchoredDescendants());
                }
            }
            return kept;
        }

        private static void Reanchor(System.Collections.Generic.List<(RectTransform, Vector2)> kept)
        {
            foreach (var (child, position) in kept)
            {
                child.anchoredPosition = position;
            }
        }

        public Vector2 offsetMin
        {
            get
            {
                return anchoredPosition - Vector2.Scale(sizeDeltaValue, pivotValue);
            }
            set
            {
                var offset = value - offsetMin;
                sizeDelta -= offset;
                anchoredPosition += Vector2.Scale(offset, Vector2.one - pivotValue);
            }
        }

        public Vector2 offsetMax
        {
            get
            {
                return anchoredPosition + Vector2.Scale(sizeDeltaValue, Vector2.one - pivotValue);
            }
            set
            {
                var offset = value - offsetMax;
                sizeDelta += offset;
                anchoredPosition += Vector2.Scale(offset, pivotValue);
            }
        }

        public Rect rect
        {
            get
            {
                var pr = ParentRect;
                var size = sizeDeltaValue + Vector2.Scale(anchorMaxValue - anchorMinValue, new Vector2(pr.width, pr.height));
                return new Rect(-pivotValue.x * size.x, -pivotValue.y * size.y, size.x, size.y);
            }
        }

        public void GetLocalCorners(Vector3[] fourCornersArray)
        {
            if (fourCornersArray == null || fourCornersArray.Length < 4)
            {
                Debug.LogError("Calling GetLocalCorners with an array that is null or has less than 4 elements.");
                return;
            }
            var r = rect;
            fourCornersArray[0] = new Vector3(r.xMin, r.yMin, 0f);
            fourCornersArray[1] = new Vector3(r.xMin, r.yMax, 0f);
            fourCornersArray[2] = new Vector3(r.xMax, r.yMax, 0f);
            fourCornersArray[3] = new Vector3(r.xMax, r.yMin, 0f);
        }

        public void GetWorldCorners(Vector3[] fourCornersArray)
        {
            if (fourCornersArray == null || fourCornersArray.Length < 4)
            {
                Debug.LogError("Calling GetWorldCorners with an array that is null or has less than 4 elements.");
                return;
            }
            GetLocalCorners(fourCornersArray);
            for (int i = 0; i < 4; i++)
            {
                fourCornersArray[i] = TransformPoint(fourCornersArray[i]);
            }
        }

        public void SetSizeWithCurrentAnchors(Axis axis, float size)
        {
            var pr = ParentRect;
            int i = (int)axis;
            var sd = sizeDeltaValue;
            float parentSize = i == 0 ? pr.width : pr.height;
            float span = i == 0 ? anchorMaxValue.x - anchorMinValue.x : anchorMaxValue.y - anchorMinValue.y;
            if (i == 0)
            {
                sd.x = size - parentSize * span;
            }
            else
            {
                sd.y = size - parentSize * span;
            }
            sizeDelta = sd;
        }
    }
}
