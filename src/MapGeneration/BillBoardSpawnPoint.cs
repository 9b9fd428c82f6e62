using UnityEngine;

namespace MapGeneration
{
    /// <summary>
    /// A spot on a tile where a billboard sign quest may be placed.
    /// </summary>
    public class BillBoardSpawnPoint : MonoBehaviour
    {
    }
}
