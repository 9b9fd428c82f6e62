using UnityEngine;

namespace MapGeneration
{
    /// <summary>
    /// Marks a tile of the non-playable ring generated around the map.
    /// </summary>
    public class BorderTileFlag : MonoBehaviour
    {
    }
}
