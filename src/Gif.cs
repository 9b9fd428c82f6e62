/*
 * Asset holding a sprite sequence, its playback rate and whether it loops.
 */
using UnityEngine;

[CreateAssetMenu(menuName = "Tutorial/Gif")]
public class Gif : ScriptableObject
{
    public bool Loop;
    public float FrameRate;
    public Sprite[] Frames;
}
