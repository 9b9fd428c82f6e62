/*
 * Marker component; FoodRecycler looks up its transform as the place to show recycled-food
 * feedback.
 */
using UnityEngine;

public class FoodRecycledFeedbackPivot : MonoBehaviour
{
}
