/*
 * Asset supplying the sprites for map generation: one deathzone sprite, one water sprite and a
 * random pick from several ground sprites.
 */
using UnityEngine;

[CreateAssetMenu(fileName = "mapset", menuName = "Map Set")]
public class MapGenTileSet : ScriptableObject
{
    [SerializeField]
    private Sprite deathzoneSprite;

    [SerializeField]
    private Sprite[] groundSprites;

    [SerializeField]
    private Sprite waterSprite;

    /// <summary>
    /// Picks a new random ground sprite on every read.
    /// </summary>
    public Sprite GroundSprite => groundSprites[UnityEngine.Random.Range(0, groundSprites.Length)];
    public Sprite DeathzoneSprite => deathzoneSprite;

    public Sprite WaterSprite => waterSprite;
}
