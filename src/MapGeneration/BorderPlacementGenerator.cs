using UnityEngine;

namespace MapGeneration
{
    /// <summary>
    /// Area along a tile's border whose RectTransform frames the buildings placed in it; sites in
    /// its lower part face the street.
    /// </summary>
    public class BorderPlacementGenerator : MonoBehaviour
    {
    }
}
