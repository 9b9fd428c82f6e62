/*
 * Maps the Direction enum to its opposite and to a unit grid vector.
 */
using UnityEngine;

namespace MapGeneration
{
    public static class DirectionExtensions
    {
        public static Direction FlipDirection(this Direction direction)
        {
            switch (direction)
            {
                case Direction.Up:
                    return Direction.Down;
                case Direction.Down:
                    return Direction.Up;
                case Direction.Left:
                    return Direction.Right;
                // Right, and any value not listed, falls to the default and gives Left.
                default:
                    return Direction.Left;
            }
        }

        /// <summary>
        /// The grid step of a direction; the map grows upward, so Up is +y.
        /// </summary>
        public static Vector2 GetVector(this Direction direction)
        {
            switch (direction)
            {
                case Direction.Up:
                    return Vector2.up;
                case Direction.Down:
                    return Vector2.down;
                case Direction.Left:
                    return Vector2.left;
                // Right, and any value not listed, gives +x.
                default:
                    return Vector2.right;
            }
        }
    }
}
