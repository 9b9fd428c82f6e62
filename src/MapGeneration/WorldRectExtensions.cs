/*
 * Builds a world-space Rect from a RectTransform's corners by taking the minimum and maximum x and
 * y, ignoring z, using one shared corner buffer.
 */
using UnityEngine;

namespace MapGeneration
{
    public static class WorldRectExtensions
    {
        private static readonly Vector3[] corners = new Vector3[4];

        /// <summary>
        /// The world-space rect around the RectTransform's four corners.
        /// </summary>
        public static Rect GetWorldRect(this RectTransform rectTransform)
        {
            rectTransform.GetWorldCorners(corners);
            float xMin = corners[0].x, xMax = corners[0].x, yMin = corners[0].y, yMax = corners[0].y;
            for (int i = 1; i < corners.Length; i++)
            {
                xMin = Mathf.Min(xMin, corners[i].x);
                xMax = Mathf.Max(xMax, corners[i].x);
                yMin = Mathf.Min(yMin, corners[i].y);
                yMax = Mathf.Max(yMax, corners[i].y);
            }
            // Example: corners at x 1 and 3 and y 2 and 6 give a rect at (1, 2) that is 2 wide and
            // 4 high.
            return Rect.MinMaxRect(xMin, yMin, xMax, yMax);
        }
    }
}
