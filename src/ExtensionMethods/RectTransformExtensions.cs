/*
 * Computes the axis-aligned world-space Bounds that enclose a RectTransform's four corners,
 * filling one shared corner buffer on every call.
 */
using UnityEngine;

namespace ExtensionMethods
{
    public static class RectTransformExtensions
    {
        private static readonly Vector3[] corners = new Vector3[4];

        /// <summary>
        /// The world-space box around the rect's four corners.
        /// </summary>
        public static Bounds GetWorldBounds(this RectTransform rectTransform)
        {
            rectTransform.GetWorldCorners(corners);
            // Starting from a zero-size box at the first corner lets Encapsulate grow it over the
            // other three corners.
            var bounds = new Bounds(corners[0], Vector3.zero);
            for (int i = 1; i < corners.Length; i++)
            {
                bounds.Encapsulate(corners[i]);
            }
            return bounds;
        }
    }
}
