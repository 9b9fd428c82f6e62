/*
 * Plays a Tweenimation on a sprite renderer through an endlessly repeating DOTween delayed call
 * that advances one frame per FrameDelay. Enabling the component starts the starting animation and
 * disabling it stops playback. A non-looping animation stops and leaves its last frame showing.
 */
using DG.Tweening;
using UnityEngine;

public class Tweenimator : MonoBehaviour
{
	[SerializeField] private SpriteRenderer targetRenderer;
	[SerializeField] private Tweenimation startingAnimation;
	
	private Tweenimation activeAnimation;
	private int currentIndex;

	private Tween tween;
	
	private void OnEnable()
	{
		if (startingAnimation != null)
		{
			PlayAnimation(startingAnimation);
		}
	}

	private void OnDisable()
	{
		StopAnimation();
	}

	public void StopAnimation()
	{
		tween?.Kill();

		activeAnimation = null;
	}

	public void PlayAnimation(Tweenimation animation)
	{
		// Killing the previous tween first ensures that only one frame timer drives the renderer.
		StopAnimation();

		//Sometimes sprites "don't exist"
		if (animation == null)
		{
			return;
		}
		
		activeAnimation = animation;
		currentIndex = 0;

		if (activeAnimation.RandomStartFrame)
		{
			currentIndex = UnityEngine.Random.Range(0, activeAnimation.FrameCount);
		}
		
		UpdateFrame();

		// A one-frame animation is drawn once and gets no tween.
		if (activeAnimation.FrameCount > 1)
		{
			tween =
				DOVirtual.DelayedCall(activeAnimation.FrameDelay, () => IncreaseFrame()).SetLoops(-1);
		}
	}

	private void IncreaseFrame()
	{
		if (activeAnimation == null)
		{
			StopAnimation();
			return;
		}
		
		currentIndex++;

		// With 4 frames, the index goes from 3 to 4 here. A looping animation wraps to 0;
		// otherwise playback stops with frame 3 still displayed.
		if (currentIndex >= activeAnimation.FrameCount)
		{
			if (!activeAnimation.Loop)
			{
				StopAnimation();
				return;
			}

			currentIndex = 0;
		}
		
		UpdateFrame();
	}

	private void UpdateFrame()
	{
		targetRenderer.sprite = activeAnimation.GetFrame(currentIndex);
	}
}
