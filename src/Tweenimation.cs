/*
 * Asset holding a sprite frame sequence with its frame rate, loop flag and random-start flag,
 * played by Tweenimator.
 */
using UnityEngine;

[CreateAssetMenu(menuName = "Animation/Tweenimation")]
public class Tweenimation : ScriptableObject
{
	[SerializeField] private Sprite[] frames;
	[SerializeField] private float frameRate;
	[SerializeField] private bool loop;
	[SerializeField] private bool randomStartFrame;
	
	/// <summary>
	/// For example, a frameRate of 12 gives a delay of about 0.083 s per frame.
	/// </summary>
	public float FrameDelay => 1.0f / frameRate;
	public int FrameCount => frames.Length;
	public bool Loop => loop;
	public bool RandomStartFrame => randomStartFrame;

	public Sprite GetFrame(int index)
	{
		return frames[index];
	}
}
