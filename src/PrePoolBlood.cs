/*
 * Fills the shared blood pool at start with count new pixels for later explosions to reuse.
 */
using UnityEngine;

public class PrePoolBlood : MonoBehaviour
{
    [SerializeField]
    private int count = 10000;

    [SerializeField]
    private SpriteRenderer pixelPrefab;

    private void Start()
    {
        for (var i = 0; i < this.count; i++)
        {
            PixelBloodRecycling.bloodPool.ReturnInstance(Instantiate(this.pixelPrefab).transform);
        }
    }
}
